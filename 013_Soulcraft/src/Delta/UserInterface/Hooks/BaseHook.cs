using Delta.UserInterface.Base;

namespace Delta.UserInterface.Hooks
{
	/// <summary>
	/// Reacts to one ui event of the element registered under TargetHookId.
	/// </summary>
	public abstract class BaseHook
	{
		/// <summary>
		/// The event this hook waits for.
		/// </summary>
		public HookEventTypes EventType { get; protected set; }

		/// <summary>
		/// Identifier under which the watched element is registered in the hook manager.
		/// </summary>
		public string TargetHookId { get; protected set; }

		/// <summary>
		/// Optional code run on activation.
		/// </summary>
		public OnActivatedEventHandler OnActivated { get; protected set; }

		/// <summary>
		/// Fires the hook for the element that raised the event. Returns true when the event was
		/// handled and the element should not go on with it.
		/// </summary>
		public virtual bool Activate(BaseElement activatedElement)
		{
			if (OnActivated != null)
			{
				return OnActivated(activatedElement);
			}
			return false;
		}
	}
}
