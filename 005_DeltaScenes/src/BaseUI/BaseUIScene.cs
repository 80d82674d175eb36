/*
 * Hosts a tree of UI elements under a hidden root control and routes global input commands to
 * them. Activation subscribes the scene to mouse, drag and gamepad selection commands, and
 * HandleInputEvent then decides whether a pressed control, the Back event, the gamepad-selected
 * element or the control under the cursor receives each one. Mouse hover is tracked in
 * FocusedControl and gamepad selection in GamepadControl; both setters turn the root into null, so
 * the root is never reported as focused. Update and Draw forward to the root after the base scene,
 * SaveData and LoadData handle a versioned block, and Dispose unsubscribes and drops the root.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Delta.ContentSystem;
using BralaVan;
using BralaVan.Dynamic.Attributes;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Testing;
using Delta.Rendering;
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Scenes.Enums;
using Point = Delta.Utilities.Datatypes.Point;
using Command = Delta.InputSystem.Command;
using Input = Delta.InputSystem.Input;

namespace Delta.Scenes.BaseUI
{
	/// <summary> A base scene of the standard delta user interface system. </summary>
	public abstract class BaseUIScene : Scene
	{
		/// <summary>
		/// SaveData writes this ahead of the control data, and LoadData reads the rest only when
		/// the stored number equals it.
		/// </summary>
		private const int VersionNumber = 1;

		/// <summary> Events call, when no specific control handled the input event. </summary>
		public event ControlnputSceneEvent Back;
		/// <summary>
		/// Acts as a marker: while drawArea equals this, DrawArea returns the current Screen.Area,
		/// so the default follows screen changes.
		/// </summary>
		protected static readonly Rectangle DefaultDrawArea = Rectangle.One;
		private Rectangle drawArea;
		private BaseUIElement focusedControl;
		private BaseUIElement gamepadControl;
		private SceneManagementControl sceneRootControl;
		private StackList<BaseUIElement> focusStack;
		private Material2DColored messageBackground;

		internal static bool IsManagementControl(BaseUIElement control) { return control is SceneManagementControl; }

		public Rectangle DrawArea
		{
			// For example, after DrawArea = Rectangle.One each read yields Screen.Area; any other
			// rectangle is returned exactly as stored.
			get { return drawArea == DefaultDrawArea ? Screen.Area : drawArea; }
			protected set { drawArea = value; }
		}

		public BaseUIElement FocusedControl
		{
			get { return focusedControl; }
			// Storing the root becomes null, so a hit test that lands on the root itself counts as
			// no focus.
			private set { focusedControl = (value != sceneRootControl ? value : null); }
		}

		/// <summary> Gets the control which is focused by gamepad input. </summary>
		public BaseUIElement GamepadControl
		{
			get { return gamepadControl; }
			private set { gamepadControl = (value != sceneRootControl ? value : null); }
		}

		[Editable]
		public Material2DColored Background { get; set; }

		public bool BlockInput { get; set; }

		protected internal StackList<BaseUIElement> Controls
		{
			// After Dispose has cleared the root this returns a new empty list, so callers can
			// enumerate without a null check, but anything added to that list is not kept.
			get { return sceneRootControl == null ? new StackList<BaseUIElement>() : sceneRootControl.Children; }
		}

		public BaseUIScene(string sceneName, bool setIsOverlayScene) : base(sceneName, setIsOverlayScene)
		{
			DrawArea = DefaultDrawArea;
			// The root must exist before Add, Remove or GetControl are called, since they all
			// delegate to it.
			sceneRootControl = new SceneManagementControl(this);
			focusStack = new StackList<BaseUIElement>();
			Background = null;
			GamepadControl = null;
			BlockInput = false;
		}

		protected override void OnActivated()
		{
			// Each registration is keyed by this scene so OnDeactivated can remove it by the same
			// key; all twelve commands end in HandleInputEvent.
			Input.GlobalCommands.MouseMove.Add(this, command => { HandleInputEvent(command); });
			Input.GlobalCommands.ClickBegin.Add(this, command => { HandleInputEvent(command); });
			Input.GlobalCommands.Click.Add(this, command => { HandleInputEvent(command); });
			Input.GlobalCommands.DragBegin.Add(this, command => { HandleInputEvent(command); });
			Input.GlobalCommands.DragMove.Add(this, command => { HandleInputEvent(command); });
			Input.GlobalCommands.DragEnd.Add(this, command => { HandleInputEvent(command); });
			Input.GlobalCommands.SelectionBack.Add(this, command => { HandleInputEvent(command); });
			Input.GlobalCommands.SelectionExecute.Add(this, command => { HandleInputEvent(command); });
			Input.GlobalCommands.SelectionLeft.Add(this, command => { HandleInputEvent(command); });
			Input.GlobalCommands.SelectionRight.Add(this, command => { HandleInputEvent(command); });
			Input.GlobalCommands.SelectionDown.Add(this, command => { HandleInputEvent(command); });
			Input.GlobalCommands.SelectionUp.Add(this, command => { HandleInputEvent(command); });
			base.OnActivated();
		}

		private void HandleInputEvent(Command command)
		{
			// An inactive or blocked scene ignores every command, including SelectionBack, so Back
			// is not raised either.
			if (!IsActive || BlockInput)
			{
				return;
			}

			// If a control is pressed all input commands are directly send to it.
			if (FocusedControl != null && FocusedControl.State == ControlState.Pressed && FocusedControl.IsActive)
			{
				FocusedControl.OnInputEvent(command);
				// Returning here keeps a pressed control captured: no Back event, gamepad
				// navigation or hover change happens while it stays Pressed and active.
				return;
			}

			// If the user hits the escape button and no other handler has taken action this will trigger a back event.
			if (command.EventName == "SelectionBack" && Back != null && !command.IsHandled)
			{
				// Raising Back does not stop processing; the gamepad and mouse steps below still
				// see the same command.
				Back(this, command);
			}

			// Get control which is triggerd by gamepad .
			if (GamepadControl != null && GamepadControl.GamePadTriggerable)
			{
				// Only the four direction commands pick a neighbour; for any other command this
				// stays null and the selection is unchanged.
				BaseUIElement newGamepadControl = null;

				if (command.EventName == "SelectionDown")
				{
					newGamepadControl = GamepadControl.DownSelectionElement;
				}
				else if (command.EventName == "SelectionUp")
				{
					newGamepadControl = GamepadControl.UpSelectionElement;
				}
				else if (command.EventName == "SelectionRight")
				{
					newGamepadControl = GamepadControl.RightSelectionElement;
				}
				else if (command.EventName == "SelectionLeft")
				{
					newGamepadControl = GamepadControl.LeftSelectionElement;
				}

				// A move is accepted only when the neighbour is at least Enabled and is not the
				// current one; pressing Down while DownSelectionElement is below Enabled keeps the
				// current selection.
				if (newGamepadControl != null && newGamepadControl.State >= ControlState.Enabled && GamepadControl != newGamepadControl)
				{
					// Only states above Enabled are lowered, so a control in a state below Enabled
					// is not raised by losing the selection.
					if (GamepadControl.State > ControlState.Enabled)
					{
						GamepadControl.State = ControlState.Enabled;
					}
					GamepadControl = newGamepadControl;
					GamepadControl.State = ControlState.Hovered;
				}

				if (command.EventName == "SelectionExecute")
				{
					// Execute goes to the element selected after navigation; the direction
					// commands themselves are not forwarded to it.
					GamepadControl.OnInputEvent(command);
				}
			}

			// Get current control that is triggered by mouse movement.
			BaseUIElement currentMouseTriggeredControl = null;

			if (sceneRootControl != null)
			{
				// The hit test uses command.Position for every command, gamepad commands included.
				currentMouseTriggeredControl = sceneRootControl.GetControl(command.Position);
			}
			else
			{
				Log.Warning("The scene root control is null!");
			}

			if (command.EventName == "DragMove" || command.EventName == "MouseMove")
			{
				// The old control drops to Enabled only if it is exactly Hovered, and the new one
				// rises to Hovered only from Enabled, so Pressed or lower states are left as they
				// are.
				if (FocusedControl != currentMouseTriggeredControl)
				{
					// If there is already a control focused reset it to normal state.
					if (FocusedControl != null && FocusedControl.State == ControlState.Hovered)
					{
						FocusedControl.State = ControlState.Enabled;
					}

					if (currentMouseTriggeredControl != null && currentMouseTriggeredControl.State == ControlState.Enabled)
					{
						currentMouseTriggeredControl.State = ControlState.Hovered;
					}

					FocusedControl = currentMouseTriggeredControl;
				}
			}

			// The found control is an enabled control and the current command is valid for it ? :
			if (currentMouseTriggeredControl != null && currentMouseTriggeredControl.State >= ControlState.Enabled
			    && currentMouseTriggeredControl.IsActive && command.EventName != "MouseMove")
			{
				// Focus moves to the hit control before it receives the command, so if that
				// control becomes Pressed the capture check at the top sends it the following
				// commands.
				if (currentMouseTriggeredControl != FocusedControl)
				{
					FocusedControl = currentMouseTriggeredControl;
				}
				currentMouseTriggeredControl.OnInputEvent(command);
			}
		}

		protected override void OnDeactivated()
		{
			// Removes every registration made in OnActivated with the same key; Dispose calls this
			// too.
			base.OnDeactivated();

			Input.GlobalCommands.MouseMove.Remove(this);
			Input.GlobalCommands.ClickBegin.Remove(this);
			Input.GlobalCommands.Click.Remove(this);
			Input.GlobalCommands.DragBegin.Remove(this);
			Input.GlobalCommands.DragMove.Remove(this);
			Input.GlobalCommands.DragEnd.Remove(this);
			Input.GlobalCommands.SelectionBack.Remove(this);
			Input.GlobalCommands.SelectionExecute.Remove(this);
			Input.GlobalCommands.SelectionLeft.Remove(this);
			Input.GlobalCommands.SelectionRight.Remove(this);
			Input.GlobalCommands.SelectionDown.Remove(this);
			Input.GlobalCommands.SelectionUp.Remove(this);
		}

		/// <summary>
		/// Controls added here become direct children of the root, which is what IsDirectParentOf
		/// tests.
		/// </summary>
		public virtual void Add(BaseUIElement newControl) { sceneRootControl.Add(newControl); }

		public virtual void Remove(BaseUIElement controlToRemove) { sceneRootControl.Remove(controlToRemove); }

		/// <summary> Returns if control is directly find below SceneManagementControl </summary>
		public bool IsDirectParentOf(BaseUIElement control)
		{
			return control != null && control.Parent == sceneRootControl;
		}

		protected BaseUIElement GetControl(Point scenePoint) { return sceneRootControl.GetControl(scenePoint); }

		protected BaseUIElement GetControl(string controlName)
		{
			BaseUIElement foundControl = sceneRootControl.GetControl(controlName);

			// A name search may match the root itself, which is reported as null so callers never
			// get the hidden root.
			return foundControl == sceneRootControl ? null : foundControl;
		}

		/// <summary>
		/// Returns every descendant of the root in depth-first pre-order, root excluded; for Root
		/// with Child1 (holding SubChild) and Child2 the order is Root, Child1, SubChild, Child2.
		/// </summary>
		public List<BaseUIElement> GetAllControls()
		{
			var allControls = new List<BaseUIElement>();
			sceneRootControl.GetAllControlsRecursively(sceneRootControl, allControls);
			return allControls;
		}

		public void SetSelected(BaseUIElement newSelectedUIElement)
		{
			// Null and non-triggerable elements are rejected with a warning, while elements below
			// Enabled are ignored silently.
			if (newSelectedUIElement == null)
			{
				Log.Warning("The control to focus is 'null'.");
				return;
			}

			if (!newSelectedUIElement.GamePadTriggerable)
			{
				Log.Warning("You try to set an not triggerable ui element");
				return;
			}

			if (newSelectedUIElement.State < ControlState.Enabled)
			{
				return;
			}

			// The previous selection is lowered the same way as during direction navigation before
			// the new one becomes Hovered.
			if (GamepadControl != null && GamepadControl.State > ControlState.Enabled)
			{
				GamepadControl.State = ControlState.Enabled;
			}

			GamepadControl = newSelectedUIElement;
			GamepadControl.State = ControlState.Hovered;
		}

		protected override void Update()
		{
			// The base scene updates first, then the whole control tree through the root.
			base.Update();

			if (sceneRootControl != null)
			{
				sceneRootControl.Update();
			}
		}

		protected override void Draw()
		{
			// Draw the global scene background.
			if (Background != null)
			{
				// The background is drawn first, then the base scene, then the control tree, in
				// that order.
				Background.Draw(DrawArea, 0);
			}

			base.Draw();

			if (sceneRootControl != null)
			{
				sceneRootControl.Draw();
			}
		}

		private void DebugShowHoveredControlInfo()
		{
			if (messageBackground == null)
			{
				messageBackground = new Material2DColored(Color.White);
			}

			Font font = Font.Default;
			float fontHeight = font.LineHeight + 0.01f;
			// A strip one line height plus 0.01 tall along the bottom edge of the screen, spanning
			// its full width.
			var infoMessageArea = new Rectangle(Screen.Area.Left, Screen.Area.Bottom - fontHeight, Screen.Area.Width, fontHeight);

			// Shows the mouse-focused control's ToString text, or "none" when nothing is hovered.
			string debugMessage = FocusedControl != null ? FocusedControl.ToString() : "none";
			font.Write(infoMessageArea, debugMessage, Color.Black, 0.0f);
		}

		protected internal override void SaveData(BinaryWriter dataWriter)
		{
			// Layout after the base data: version int, length of the root data, the root bytes, a
			// bool for the background, and the material when that bool is true; LoadData reads in
			// the same order.
			base.SaveData(dataWriter);

			dataWriter.Write(VersionNumber);

			var serializedSceneData = sceneRootControl.Save();

			dataWriter.Write(serializedSceneData.Length);
			dataWriter.Write(serializedSceneData);

			dataWriter.Write(Background != null);
			if (Background != null)
			{
				UIElementDesign.SaveMaterial(dataWriter, Background);
			}
		}

		protected override void LoadData(BinaryReader dataReader)
		{
			base.LoadData(dataReader);

			int usedVersion = dataReader.ReadInt32();
			switch (usedVersion)
			{
				case VersionNumber:
					int bufferSize = dataReader.ReadInt32();
					// The length prefix tells ReadBytes exactly how many bytes belong to the
					// control tree.
					byte[] saveSceneData = dataReader.ReadBytes(bufferSize);
					sceneRootControl.Load(saveSceneData);

					if (dataReader.ReadBoolean())
					{
						Background = UIElementDesign.LoadMaterial(dataReader);
					}
					break;
				default:
					// For an unknown version only a warning is logged and nothing after the
					// version number is read.
					Log.WarnInvalidVersion(GetType().Name, usedVersion, VersionNumber);
					break;
			}
		}

		public override void Close()
		{
			base.Close();

			// The root is only null after Dispose, so this warns when the scene is closed after
			// being disposed.
			if (sceneRootControl == null)
			{
				Log.Warning("Can't close '" + this + "' again, because it was already closed before.");
			}
		}

		public override void Dispose()
		{
			// Unsubscribes from input first, then disposes the base scene and the control tree;
			// afterwards Controls returns an empty list and Close warns.
			OnDeactivated();
			base.Dispose();
			sceneRootControl.Dispose();
			sceneRootControl = null;
		}

		/// <summary> Root <tt>BaseUIElement</tt> which the scene puts and maintains all UI stuff into. </summary>
		protected class SceneManagementControl : BaseUIElement
		{
			private const int VersionNumber = 1;

			/// <summary>
			/// The root has no design of its own to fall back on.
			/// </summary>
			protected override UIElementDesign FallbackDesign { get { return null; } }

			internal SceneManagementControl(BaseUIScene setUIScene)
			{
				Scene = setUIScene;
				// Enabled state, no anchor and a local area of Rectangle.One make the root span
				// the whole unit area and take part in hit tests.
				State = ControlState.Enabled;
				AnchorPoint = AnchorType.None;
				LocalArea = Rectangle.One;
			}

			internal void GetAllControlsRecursively(BaseUIElement parentControl, List<BaseUIElement> controlList)
			{
				foreach (BaseUIElement control in parentControl.Children.GetItems())
				{
					// Each child is added before its own children, which gives the pre-order that
					// GetAllControls returns.
					controlList.Add(control);

					GetAllControlsRecursively(control, controlList);
				}
			}
		}

		internal class Tests
		{
			internal class TestScene : BaseUIScene
			{
				public TestScene() : base("<TestScene>", false) { }
			}

			// This visual test shows the currently hovered over control at the
			// mouse position.
			public static void GetChildByPosition()
			{
				// Visual test: each frame writes the name of the control under the mouse just
				// above the cursor.
				var scene = new TestScene();
				var testControl = new BaseUIElement.Tests.TestControl {LocalArea = Rectangle.FromCenter(0.5f, 0.5f, 0.5f, 0.3f)};
				scene.Add(testControl);

				scene.Open();
				SceneManagementControl sceneManagementControl = scene.sceneRootControl;
				Application.Start(() =>
					{
						Point mousePosition = Input.Mouse.Position;
						Font.Default.Write(mousePosition + new Point(0, -0.01f), "Currently hovered control '" + sceneManagementControl.GetControl(mousePosition) + "'");
					});
			}

			public void GetAllControls()
			{
				var scene = new TestScene();
				var parentControl = new BaseUIElement.Tests.TestControl {Name = "Root"};
				var childControl1 = new BaseUIElement.Tests.TestControl {Name = "Child1"};
				var childControl2 = new BaseUIElement.Tests.TestControl {Name = "Child2"};
				var subChild = new BaseUIElement.Tests.TestControl {Name = "SubChild"};

				scene.Add(parentControl);
				parentControl.Add(childControl1);
				parentControl.Add(childControl2);
				childControl1.Add(subChild);

				List<BaseUIElement> outputList = scene.GetAllControls();

				// The four controls and their order confirm the pre-order traversal, with the root
				// itself left out.
				Assert.Equal(outputList.Count, 4);
				Assert.Equal(outputList[0], parentControl);
				Assert.Equal(outputList[1], childControl1);
				Assert.Equal(outputList[2], subChild);
				Assert.Equal(outputList[3], childControl2);
			}
		}
	}
}
