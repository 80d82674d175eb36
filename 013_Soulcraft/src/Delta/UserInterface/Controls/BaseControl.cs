/*
 * Turns pointer, touch and gamepad commands into per-control states and events for a tree of UI
 * controls. HandleInputCommands hit-tests each command against the tree under the control it runs
 * on, then hands it to TryHandleInput. TryHandleInput offers the command to the hit control and
 * then to each parent until one's OnHandleInputCommand accepts it. That method only records a
 * ControlState and the command. Each control's Update later reads the state, sets DrawState and
 * raises Hovered, Down, Pressed, Released and DoubleClicked. Two static dictionaries, keyed by
 * device id and shared by every control, hold the control that keeps focus or a press for each
 * device, so later commands reach it regardless of position.
 */
using System;
using System.ComponentModel;
using Delta.UserInterface.Base;
using System.Collections.Generic;
using Delta.InputSystem.interfaces;
using Delta.Utilities.Datatypes;
using Delta.UserInterface.Commands;
using Delta.UserInterface.Hooks;
using BralaVan;

namespace Delta.UserInterface.Controls
{
	public delegate void SetValueDelegate(string valueReference, object value);
	/// <summary>
	/// Signature of every event of this class; the argument is the control that raised it.
	/// </summary>
	public delegate void ControlEvent(BaseControl baseControl);

    [Android.Runtime.Preserve(AllMembers = true)]
	public abstract class BaseControl : BaseElement, IButton
	{
        /// <summary>
        /// Double-click window, compared against clickTimer, which Update grows by Time.Delta while
        /// a click count is pending.
        /// </summary>
        const float ClickCycleTime = 0.4f;

		const int MaxControlTouches = 10;

		/// <summary>
		/// Each event has explicit accessors that combine into or remove from a private delegate
		/// field; the On* methods below invoke those fields.
		/// </summary>
		public event ControlEvent Hovered
		{
			add
			{
				CheckEventInInvocationList(this.hovered, value);
				this.hovered = (ControlEvent)System.Delegate.Combine(this.hovered, value);
			}
			remove
			{
				this.hovered = (ControlEvent)System.Delegate.Remove(this.hovered, value);
			}
		}
		public event ControlEvent Down
		{
			add
			{
				CheckEventInInvocationList(this.down, value);
				this.down = (ControlEvent)System.Delegate.Combine(this.down, value);
			}
			remove
			{
				this.down = (ControlEvent)System.Delegate.Remove(this.down, value);
			}
		}
		public event ControlEvent Pressed
		{
			add
			{
				CheckEventInInvocationList(this.pressed, value);
				this.pressed = (ControlEvent)System.Delegate.Combine(this.pressed, value);
			}
			remove
			{
				this.pressed = (ControlEvent)System.Delegate.Remove(this.pressed, value);
			}
		}
		public event ControlEvent Released
		{
			add
			{
				CheckEventInInvocationList(this.released, value);
				this.released = (ControlEvent)System.Delegate.Combine(this.released, value);
			}
			remove
			{
				this.released = (ControlEvent)System.Delegate.Remove(this.released, value);
			}
		}
		public event ControlEvent DoubleClicked
		{
			add
			{
				CheckEventInInvocationList(this.doubleClicked, value);
				this.doubleClicked = (ControlEvent)System.Delegate.Combine(this.doubleClicked, value);
			}
			remove
			{
				this.doubleClicked = (ControlEvent)System.Delegate.Remove(this.doubleClicked, value);
			}
		}
		private ControlEvent hovered;
		private ControlEvent down;
		private ControlEvent pressed;
		private ControlEvent released;
		private ControlEvent doubleClicked;
		private ControlState controlState;
		private InputCommand lastHandledCommand;
		/// <summary>
		/// Control that keeps focus for each device id, added on press by controls with KeepFocus;
		/// HandleInputCommands checks it before hit testing.
		/// </summary>
		private static Dictionary<int, BaseControl> focusedControl = new Dictionary<int, BaseControl>();
		/// <summary>
		/// Control holding a press for each device id, added by controls with KeepPressedFocus;
		/// emptied per device on release, per control on Visible or Enable changes, and fully when
		/// a new root takes over.
		/// </summary>
		private static Dictionary<int, BaseControl> currentPressedControls = new Dictionary<int, BaseControl>();
		/// <summary>
		/// Time accumulated from Time.Delta since the last counted release; reset to 0 on each
		/// release and when the window runs out.
		/// </summary>
		private float clickTimer;
		/// <summary>
		/// Releases counted inside the current window; reaching 2 raises DoubleClicked and resets
		/// it.
		/// </summary>
		private int doubleClickCounter;
		/// <summary>
		/// Limits Down to one raise per press; cleared in the None, Hovered, Entered, Released and
		/// ReleasedOutside states.
		/// </summary>
		private bool downEventTriggered;

		/// <summary>
		/// True if the control pressed
		/// </summary>
		public virtual bool IsPressed
		{
			get
			{
				// Reflects DrawState, which Update sets, so it changes only on the next Update
				// after input and is false while disabled or hidden.
				return (this.DrawState == DrawState.Pressed);
			}
		}

		/// <summary>
		/// The current control state. This must not be set manually
		/// </summary>
		[Browsable(false)]
		public ControlState ControlState
		{
			get
			{
				return this.controlState;
			}
			set
			{
				this.controlState = value;
			}
		}

		/// <summary>
		/// True if the control can be activated. This should not be set manually
		/// </summary>
		[Browsable(false)]
		public bool Selectable
		{
			get;
			set;
		}

		/// <summary>
		/// True if the control should keep the focus on release
		/// </summary>
		public bool KeepFocus
		{
			get;
			set;
		}

		/// <summary>
		/// True if the control keep the focus on input (even if the cursor leaves the control)
		/// </summary>
		public bool KeepPressedFocus
		{
			get;
			set;
		}

        /// <summary>
        /// True if the control is active. This should not be set manually
        /// </summary>
        [Browsable(false)]
        public override bool Active
        {
            get
            {
                return base.Active;
            }

            set
            {
                // A non-selectable control ignores writes, so Active keeps its current value.
                if (!this.Selectable)
                {
                    return;
                }

                base.Active = value;
            }
        }

		/// <summary>
		/// Makes the control visible or invisible
		/// </summary>
		public override bool Visible
        {
            get
            {
                return base.Visible;
            }

            set
            {
                // Only a real change resets the state and drops this control from both device
                // maps, so a hidden control no longer captures a device's input through them.
                if (base.Visible != value)
                {
                    base.Visible = value;
                    
                    this.ControlState = ControlState.None;
                    this.RemoveFromFocusedStatics();
                }
            }
        }

		/// <summary>
		/// Enables or disables the control
		/// </summary>
		public override bool Enable
		{
			get
			{
				return base.Enable;
			}
			set
			{
				// Unlike Visible, a change here leaves ControlState as it is and only clears the
				// device map entries.
				if (base.Enable != value)
				{
					base.Enable = value;
					this.RemoveFromFocusedStatics();
				}
			}
		}

        public BaseControl() : this(false)
        {
        }

        public BaseControl(bool constructFromContent) : base(constructFromContent)
        {
            // Defaults: selectable, focus dropped on release, press kept while the pointer moves.
            this.Selectable = true;
            this.KeepFocus = false;
            this.KeepPressedFocus = true;
            this.clickTimer = 0f;
            this.doubleClickCounter = 0;
        }

		public override void Update()
        {
            // When this control is a root that handles input but is not yet CommandManager's root,
            // it takes over and empties both static maps, so entries from the previous tree no
            // longer redirect input.
            if (this.IsRoot && HandleInput && CommandManager.Instance.Root != this)
            {
                focusedControl.Clear ();
                currentPressedControls.Clear ();
                CommandManager.Instance.Root = this;
            }
            
            base.Update();
			if (this.Enable && this.Visible)
			{
				// Example: releases at 0 and 0.3 give counts 1 and 2 and raise DoubleClicked; if
				// the second comes at 0.5, the count was reset at 0.4 and it counts as 1 again.
				if (doubleClickCounter > 0)
				{
					clickTimer += Time.Delta;
					if (clickTimer >= ClickCycleTime) 
					{
						doubleClickCounter = 0;
						clickTimer = 0;
					}
				}
				// The transient states Entered, Leaved, Released and ReleasedOutside are each
				// turned into a steady state here, so each is acted on in one Update only.
				switch (this.ControlState)
				{
				case ControlState.None:
					this.DrawState = DrawState.Default;
					this.downEventTriggered = false;
					break;
				case ControlState.Entered:
					this.DrawState = DrawState.Hovered;
					this.ControlState = ControlState.Hovered;
					this.OnHovered();
					this.downEventTriggered = false;
					break;
				case ControlState.Hovered:
					this.DrawState = DrawState.Hovered;
					this.OnHovered();
					this.downEventTriggered = false;
					break;
				case ControlState.Leaved:
					this.DrawState = DrawState.Default;
					this.ControlState = ControlState.None;
					break;
				case ControlState.Pressed:
					// Pressed is raised on every Update while the state stays Pressed, Down only
					// once per press.
					this.DrawState = DrawState.Pressed;
					if (this.lastHandledCommand != null)
					{
						this.OnPressed(this.lastHandledCommand.Position);
					}
					// downEventTriggered stays set through PressLeaved, so sliding off and back on
					// during one press does not raise Down again.
					if (!this.downEventTriggered)
					{
						this.OnDown();
						this.downEventTriggered = true;
					}
					break;
				case ControlState.PressLeaved:
					this.DrawState = DrawState.Default;
					break;
				case ControlState.Released:
					this.DrawState = DrawState.Hovered;
					this.ControlState = ControlState.Hovered;
					if (this.lastHandledCommand != null)
					{
						// OnReleased runs before click counting, so Released handlers see the
						// second release of a double click before DoubleClicked fires.
						this.OnReleased(this.lastHandledCommand.Position);

						if (clickTimer < ClickCycleTime)
						    doubleClickCounter++;
						clickTimer = 0;

						if (doubleClickCounter == 2)
						{
							doubleClickCounter = 0;
							OnDoubleClicked();
						}
					}

					this.downEventTriggered = false;
					break;
				case ControlState.ReleasedOutside:
					this.DrawState = DrawState.Default;
					this.ControlState = ControlState.None;
					this.downEventTriggered = false;
					break;
				}
			}
			else
			{
				// ControlState is left as it is here; only the drawn look falls back to Default.
				this.DrawState = DrawState.Default;
			}
        }

        /// <summary>
        /// Gamepad commands go to the control mapped to their button, or else to the root. Pointer
        /// commands are hit-tested at both their previous and current positions, so both the
        /// control being left and the control being entered can update. A null or empty list does
        /// nothing.
        /// </summary>
        internal void HandleInputCommands(List<InputCommand> commands)
        {
            if (commands == null) 
                return;
                
            if (commands.Count > 0)
            {
                foreach (InputCommand command in commands)
                {
                    if (command.Device == InputDevice.Gamepad)
                    {
						if (CommandManager.Instance.GamePadControlMapping.ContainsKey (command.button))
							TryHandleInput (command, CommandManager.Instance.GamePadControlMapping [command.button]);
						else
							TryHandleInput (command, (BaseControl)this.Root );
                    }
                    else
                    {
                        // Press and drag states call GetIntersectedElement with a second argument
                        // of 0; other states use the one-argument overload.
                        BaseControl lastIntersectedElement = (((command.State == InputState.Pressed || command.State == InputState.Drag || command.State == InputState.DragStart) ? GetIntersectedElement(command.LastPosition, 0) : GetIntersectedElement(command.LastPosition))) as BaseControl;
                        BaseControl intersectedElement = (((command.State == InputState.Pressed || command.State == InputState.Drag || command.State == InputState.DragStart) ? GetIntersectedElement(command.Position, 0) : GetIntersectedElement(command.Position))) as BaseControl;

                        // first check if there is a control in the dictionary which get the key
                        if (focusedControl.ContainsKey(command.DeviceId))
                        {
                            lastIntersectedElement = focusedControl[command.DeviceId];
                            intersectedElement = focusedControl[command.DeviceId];
                        }
                        else if (currentPressedControls.ContainsKey(command.DeviceId))
                        {
                            lastIntersectedElement = currentPressedControls[command.DeviceId];
                            intersectedElement = currentPressedControls[command.DeviceId];
                        }

                        // A touch press clears every Hovered state under this control, so hover
                        // left over from an earlier touch does not persist.
                        if (command.State == InputState.Pressed && command.Device == InputDevice.Touch)
                        {
                            ForEachElement(element =>
                            {
                                BaseControl elementControl = element as BaseControl;
                                if (elementControl != null && elementControl.ControlState == ControlState.Hovered)
                                {
                                    elementControl.ControlState = ControlState.None;
                                }
                                return true;
                            }, true);
                        }

                        // On release, a PressLeaved control under the root becomes ReleasedOutside
                        // and a Hovered one becomes None; either way it loses this device's map
                        // entries if it holds them.
                        if (command.State == InputState.Released || command.State == InputState.DragReleased)
                        {
                            Root.ForEachElement(element =>
                            {
                                BaseControl elementControl = element as BaseControl;
                                if (elementControl != null)
                                {
                                    if (elementControl.ControlState == ControlState.PressLeaved)
                                    {
                                        if (focusedControl.ContainsKey(command.DeviceId) && ReferenceEquals(focusedControl[command.DeviceId], elementControl))
                                        {
                                            focusedControl.Remove(command.DeviceId);
                                        }

                                        if (currentPressedControls.ContainsKey(command.DeviceId) && ReferenceEquals(currentPressedControls[command.DeviceId], elementControl))
                                        {
                                            currentPressedControls.Remove(command.DeviceId);
                                        }

                                        elementControl.ControlState = ControlState.ReleasedOutside;
                                        return false;
                                    }
                                    else if (elementControl.ControlState == ControlState.Hovered)
                                    {
                                        if (focusedControl.ContainsKey(command.DeviceId) && ReferenceEquals(focusedControl[command.DeviceId], elementControl))
                                        {
                                            focusedControl.Remove(command.DeviceId);
                                        }

                                        if (currentPressedControls.ContainsKey(command.DeviceId) && ReferenceEquals(currentPressedControls[command.DeviceId], elementControl))
                                        {
                                            currentPressedControls.Remove(command.DeviceId);
                                        }

                                        elementControl.ControlState = ControlState.None;
                                    }
                                }

                                return true;
                            }, true);
                        }

                        // The current-position control is handled first, and the control that
                        // accepted the command is passed on. The last-position control then counts
                        // as intersected only if it is that same control. Example: moving from
                        // button A onto button B gives B Entered; A, with B as compareControl,
                        // gets Leaved.
                        if (intersectedElement != null || lastIntersectedElement != null)
                        {
                            BaseControl handledControl = null;
                            // A disabled control at the current position is skipped, leaving
                            // handledControl null.
                            if (intersectedElement != null && intersectedElement.Enable)
                            {
                                handledControl = TryHandleInput(command, intersectedElement);
                            }

                            if (lastIntersectedElement != null && lastIntersectedElement != intersectedElement)
                            {
                                TryHandleInput(command, lastIntersectedElement, handledControl);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Offers the command to control, then to each parent in turn, passing the child it came
        /// from. Returns the control that accepted it, or null if none did. A control whose
        /// HandleInput is false is skipped, but the walk continues to its parent.
        /// </summary>
        private BaseControl TryHandleInput(InputCommand command, BaseControl control, BaseControl compareControl = null)
		{
			bool eventHandled = false;
			if (control != null)
			{
				eventHandled = control.HandleInput && control.OnHandleInputCommand(null, command, compareControl);
			}
			while (control != null && !eventHandled)
			{
				BaseControl baseControl = control.Parent as BaseControl;
				if (baseControl != null)
				{
					eventHandled = (baseControl.HandleInput && baseControl.OnHandleInputCommand(control, command, compareControl));
				}
				control = baseControl;
			}
			return control;
		}

		/// <summary>
		/// Sets state and command directly, without hit tests; the next Update acts on them as if
		/// input had produced them, for example Released raises Released and counts a click.
		/// </summary>
		public void InjectCommand(InputCommand inputCommand, ControlState commandControlState)
		{
			this.lastHandledCommand = inputCommand;
			this.controlState = commandControlState;
		}

        protected virtual void OnDown()
        {
			if (this.down != null)
			{
				this.down(this);
			}
        }

        protected virtual void OnHovered()
        {
            if (this.hovered != null)
            {
                this.hovered(this);
            }
        }

        protected virtual void OnPressed(Point screenPosition)
        {
			if (this.pressed != null)
            {
                this.pressed(this);
            }
        }

        protected virtual void OnReleased(Point screenPosition)
        {
            // Released handlers run only when HookManager.ProcessEvent returns false for a
            // ButtonPressed hook event.
            if (!HookManager.ProcessEvent(HookEventTypes.ButtonPressed, this))
            {
                if (this.released != null)
                {
                    this.released(this);
                }
            }
        }

        protected virtual void OnDoubleClicked()
        {
            if (this.doubleClicked != null)
            {
                this.doubleClicked(this);
            }
        }

        // Still pretty complex logic, but this should account for any number of combinations of inputs.
        protected virtual bool OnHandleInputCommand(BaseControl childControl, InputCommand command, BaseControl compareControl = null)
        {
            // A control released outside ignores input until its Update turns the state back to
            // None.
            if (this.ControlState == ControlState.ReleasedOutside)
            {
                return false;
            }

            // The original state is saved because the shared command may be rewritten below; the
            // Move case restores it, so parents and the last-position control see the real state.
            InputState state = command.State;
            // With KeepPressedFocus, a drag on a pressed control is handled as a move, so the
            // press follows the pointer instead of being cancelled by the Drag case.
            if (this.KeepPressedFocus)
            {
                if (command.State == InputState.DragStart || command.State == InputState.Drag)
                {
                    if (this.ControlState == ControlState.Pressed || this.ControlState == ControlState.PressLeaved)
                    {
                        command.State = InputState.Move;
                    }
                }
            }

            // Presses test the exact DrawArea with 0; other states pass
            // UserInputControlOffsetMultiplier times UserInputControlOffset as the second
            // argument.
            bool intersectWithLast = (command.State == InputState.Pressed) ? DrawArea.Intersects(command.LastPosition, 0f) : DrawArea.Intersects(command.LastPosition, UserInputControlOffsetMultiplier * UserInputControlOffset);

            bool intersect = false;
            // With a compareControl given, the current position counts only if this control is
            // that control.
            if (compareControl != null)
            {
                intersect = ((command.State == InputState.Pressed) ? DrawArea.Intersects(command.Position, 0f) : DrawArea.Intersects(command.Position, UserInputControlOffsetMultiplier * UserInputControlOffset)) && compareControl == this;
            }
            else
            {
                intersect = (command.State == InputState.Pressed) ? DrawArea.Intersects(command.Position, 0f) : DrawArea.Intersects(command.Position, UserInputControlOffsetMultiplier * UserInputControlOffset);
            }

            switch (command.State)
            {
                case InputState.Move:
                    command.State = state;
                    // Inside at both positions, or focused for this device, means hover; a Pressed
                    // or Released state is kept, so a press survives moves within the control.
                    if (intersect && intersectWithLast || (focusedControl.ContainsKey(command.DeviceId) && focusedControl[command.DeviceId] == this))
                    {
                        if (this.ControlState != ControlState.Pressed && this.ControlState != ControlState.Released)
                        {
                            this.ControlState = ControlState.Hovered;
                        }
                        this.lastHandledCommand = command;
                        return true;
                    }

                    // Only the current position inside means the pointer is entering, or returning
                    // to Pressed when it re-enters during a press.
                    if (intersect)
                    {
                        if (this.ControlState == ControlState.PressLeaved)
                        {
                            this.ControlState = ControlState.Pressed;
                            this.lastHandledCommand = command;
                            return true;
                        }
                        this.ControlState = ControlState.Entered;
                        this.lastHandledCommand = command;
                        return true;
                    }

                    // Only the previous position inside means the pointer is leaving; it becomes
                    // PressLeaved during a press, so re-entry can restore Pressed.
                    if (intersectWithLast)
                    {
                        if (this.ControlState == ControlState.Pressed)
                        {
                            this.ControlState = ControlState.PressLeaved;
                            this.lastHandledCommand = command;
                            return true;
                        }
                        this.ControlState = ControlState.Leaved;
                        this.lastHandledCommand = command;
                        return true;
                    }
                    break;

                case InputState.Pressed:
                    // A press needs both positions inside; in each map the first control to claim
                    // a device keeps it until release.
                    if (intersect && intersectWithLast)
                    {
                        if (this.KeepFocus && !focusedControl.ContainsKey(command.DeviceId))
                        {
                            focusedControl.Add(command.DeviceId, this);
                        }

                        if (this.KeepPressedFocus && !currentPressedControls.ContainsKey(command.DeviceId))
                        {
                            currentPressedControls.Add(command.DeviceId, this);
                        }

                        this.ControlState = ControlState.Pressed;
                        this.lastHandledCommand = command;
                        return true;
                    }
                    break;

                case InputState.Released:
                    // Release first drops this control's map entries; a focused control is set to
                    // None, which Released then replaces if the release lands inside.
                    if (focusedControl.ContainsKey(command.DeviceId) && focusedControl[command.DeviceId] == this)
                    {
                        this.ControlState = ControlState.None;
                        focusedControl.Remove(command.DeviceId);
                    }

                    if (currentPressedControls.ContainsKey(command.DeviceId) && currentPressedControls[command.DeviceId] == this)
                    {
                        currentPressedControls.Remove(command.DeviceId);
                    }

                    if (intersect)
                    {
                        this.ControlState = ControlState.Released;
                        this.lastHandledCommand = command;
                        return true;
                    }
                    break;

                case InputState.DragReleased:
                    if (focusedControl.ContainsKey(command.DeviceId) && focusedControl[command.DeviceId] == this)
                    {
                        this.ControlState = ControlState.None;
                        focusedControl.Remove(command.DeviceId);
                    }

                    if (currentPressedControls.ContainsKey(command.DeviceId) && currentPressedControls[command.DeviceId] == this)
                    {
                        currentPressedControls.Remove(command.DeviceId);
                    }

                    // A drag release counts as a release only if the control is still Pressed and
                    // the pointer ends inside.
                    if (intersect && this.ControlState == ControlState.Pressed)
                    {
                        this.ControlState = ControlState.Released; 
                        this.lastHandledCommand = command;
                        return true;
                    }
                    break;

                case InputState.Drag:
                case InputState.DragStart:
                    // A drag not turned into a move above cancels any press or hover; returning
                    // false lets the command bubble on to the parents.
                    this.ControlState = ControlState.None;
                    break;

                // Gamepad commands skip hit tests; the mapped control or the root takes the state
                // outright.
                case InputState.GamePadReleased:
                    {
                        this.ControlState = ControlState.Released;
                        this.lastHandledCommand = command;
                        return true;
                    }

                case InputState.GamePadPressed:
                    {
                        this.ControlState = ControlState.Pressed;
                        this.lastHandledCommand = command;
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// A removed child control loses all its handlers, but only if the base removal succeeded.
        /// </summary>
        public override bool Remove(BaseElement element)
        {
            if (base.Remove(element))
            {
                BaseControl baseControl = element as BaseControl;
                if (baseControl != null)
                {
                    baseControl.RemoveAllEventHandlers();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets every BaseControl visited by ForEachElement under parentControl to None; the device
        /// maps are not touched.
        /// </summary>
        public static void ResetControlState(BaseControl parentControl)
        {
            parentControl.ForEachElement(element =>
            {
                BaseControl childControl = element as BaseControl;
                if (childControl != null)
                {
                    childControl.ControlState = ControlState.None;
                }

                return true;
            }, true);
        }

        /// <summary>
        /// Clears all five handler lists at once, bypassing the remove accessors.
        /// </summary>
        public void RemoveAllEventHandlers()
        {
            this.pressed = null;
            this.released = null;
            this.doubleClicked = null;
            this.hovered = null;
            this.down = null;
        }

		private void CheckEventInInvocationList(ControlEvent controlEvent, Delegate addingDelegate)
		{
		}

		/// <summary>
		/// The loops break right after Remove because changing a Dictionary while enumerating its
		/// Keys throws, so each call removes only the first matching entry per map.
		/// </summary>
		private void RemoveFromFocusedStatics()
		{
			if (focusedControl.ContainsValue(this))
			{
                foreach (var key in focusedControl.Keys)
				{
                    if (focusedControl[key] == this)
					{
                        focusedControl.Remove(key);
						break;
					}
				}
			}
			if (currentPressedControls.ContainsValue(this))
			{
                foreach (var key in currentPressedControls.Keys)
				{
                    if (currentPressedControls[key] == this)
					{
                        currentPressedControls.Remove(key);
						break;
					}
				}
			}
		}
	}
}
