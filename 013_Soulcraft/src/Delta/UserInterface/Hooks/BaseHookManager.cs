using System.Collections.Generic;
using Delta.UserInterface.Base;

namespace Delta.UserInterface.Hooks
{
	/// <summary>
	/// Knows the elements by hook identifier and runs the hooks waiting for their events.
	/// </summary>
	public class BaseHookManager
	{
		private Dictionary<string, BaseElement> elements;
		private Dictionary<HookEventTypes, List<BaseHook>> activeHooks;
		private Dictionary<HookEventTypes, List<BaseHook>> permanentHooks;

		public BaseHookManager()
		{
			elements = new Dictionary<string, BaseElement>();
			activeHooks = new Dictionary<HookEventTypes, List<BaseHook>>();
			permanentHooks = new Dictionary<HookEventTypes, List<BaseHook>>();
		}

		/// <summary>
		/// Registers an element under an identifier; a later registration replaces the earlier one.
		/// </summary>
		public void RegisterElement(string identifier, BaseElement element)
		{
			elements[identifier] = element;
		}

		/// <summary>
		/// Removes every registration of the element.
		/// </summary>
		public void UnregisterElement(BaseElement element)
		{
			var keys = new List<string>();
			foreach (var pair in elements)
			{
				if (pair.Value == element)
				{
					keys.Add(pair.Key);
				}
			}
			foreach (var key in keys)
			{
				elements.Remove(key);
			}
		}

		/// <summary>
		/// Gets the element registered under the identifier, or null.
		/// </summary>
		public BaseElement GetElementFromId(string identifier)
		{
			BaseElement element;
			if (identifier != null && elements.TryGetValue(identifier, out element))
			{
				return element;
			}
			return null;
		}

		/// <summary>
		/// Adds a hook that stays until ClearActiveHooks.
		/// </summary>
		public void AddHook(HookEventTypes eventType, BaseHook hook)
		{
			Add(activeHooks, eventType, hook);
		}

		/// <summary>
		/// Adds a hook that is never cleared.
		/// </summary>
		public void AddPermanentHook(HookEventTypes eventType, BaseHook hook)
		{
			Add(permanentHooks, eventType, hook);
		}

		/// <summary>
		/// Removes all hooks but the permanent ones.
		/// </summary>
		public void ClearActiveHooks()
		{
			activeHooks.Clear();
		}

		/// <summary>
		/// Runs every hook that waits for this event of this element. Returns true when one of
		/// them handled it.
		/// </summary>
		public bool ProcessEvent(HookEventTypes eventType, BaseElement sender)
		{
			// A hook may change the hook lists while it runs, so the candidates are copied first.
			var hooks = new List<BaseHook>();
			List<BaseHook> list;
			if (permanentHooks.TryGetValue(eventType, out list))
			{
				hooks.AddRange(list);
			}
			if (activeHooks.TryGetValue(eventType, out list))
			{
				hooks.AddRange(list);
			}

			bool handled = false;
			foreach (var hook in hooks)
			{
				if (sender != null && GetElementFromId(hook.TargetHookId) == sender)
				{
					handled |= hook.Activate(sender);
				}
			}
			return handled;
		}

		private static void Add(Dictionary<HookEventTypes, List<BaseHook>> hooks, HookEventTypes eventType,
			BaseHook hook)
		{
			List<BaseHook> list;
			if (!hooks.TryGetValue(eventType, out list))
			{
				list = new List<BaseHook>();
				hooks.Add(eventType, list);
			}
			list.Add(hook);
		}
	}
}
