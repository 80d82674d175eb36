using Delta.UserInterface.Base;

namespace Delta.UserInterface.Controls.Groups
{
	/// <summary>
	/// Stack panel whose controls work as radio buttons: releasing one selects it and deselects
	/// the one selected before.
	/// </summary>
	[HideFromEditor]
	[global::Android.Runtime.Preserve(AllMembers = true)]
	public abstract class RadioGroup : StackPanel
	{
		/// <summary>
		/// Raised whenever the selection changes.
		/// </summary>
		public event ControlChangedEvent ActiveChanged;

		/// <summary>
		/// The selected control, or null.
		/// </summary>
		public BaseControl SelectedElement { get; private set; }

		/// <summary>
		/// Whether a control added while none is selected becomes the selected one. On by default.
		/// </summary>
		public bool AutoSelectNewElement { get; set; }

		protected RadioGroup()
			: this(false)
		{
		}

		protected RadioGroup(bool constructFromContent)
			: base(constructFromContent)
		{
			AutoSelectNewElement = true;
		}

		/// <summary>
		/// Adds a child that is selected when it is released.
		/// </summary>
		public override void Add(BaseElement element, bool checkIdentifier)
		{
			base.Add(element, checkIdentifier);
			AddToGroup(element);
		}

		/// <summary>
		/// Adds a child at the position of its layer's list.
		/// </summary>
		public override void AddAtPosition(BaseElement element, int position)
		{
			base.AddAtPosition(element, position);
			AddToGroup(element);
		}

		private void AddToGroup(BaseElement element)
		{
			var control = element as BaseControl;
			if (control != null)
			{
				control.Released += OnChildReleased;
				if (SelectedElement == null && AutoSelectNewElement)
				{
					Select(control, true);
				}
			}
		}

		/// <summary>
		/// Removes a child; removing the selected one leaves nothing selected.
		/// </summary>
		public override bool Remove(BaseElement element)
		{
			if (!base.Remove(element))
			{
				return false;
			}

			if (element == SelectedElement)
			{
				SelectedElement = null;
			}
			return true;
		}

		/// <summary>
		/// Removes all children that were not created dynamically.
		/// </summary>
		public override void RemoveAll()
		{
			base.RemoveAll();
			if (SelectedElement != null && SelectedElement.Parent == this && !SelectedElement.Dynamic)
			{
				SelectedElement = null;
			}
		}

		/// <summary>
		/// Selects the given control as if the user released it.
		/// </summary>
		public void SetSelectedElement(BaseControl element)
		{
			Select(element, false);
		}

		private void OnChildReleased(BaseControl sender)
		{
			Select(sender, false);
		}

		private void Select(BaseControl element, bool changedOnAdding)
		{
			if (element == SelectedElement)
			{
				return;
			}

			var wasActive = SelectedElement;
			if (wasActive != null)
			{
				wasActive.Active = false;
			}

			SelectedElement = element;
			if (element != null)
			{
				element.Active = true;
			}

			if (ActiveChanged != null)
			{
				ActiveChanged(element, wasActive, changedOnAdding);
			}
		}
	}
}
