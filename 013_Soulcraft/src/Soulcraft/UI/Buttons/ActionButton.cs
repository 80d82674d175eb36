/*
 * An action button that shows one icon chosen by its ActionState, plus a frame whose four state
 * materials can be switched between named looks. Setting ActionState builds the icon material name
 * from the state. HandleDirtyFlag recomputes where that icon sits whenever the button's layout is
 * refreshed. SetLayout, SetPresetMaterials and SetPlayButtonMaterials only rename the existing
 * default, disabled, hovered and pressed materials. In instance mode the state is saved to XML as
 * its integer value, and loading reads it back, with a fallback for older data that stored the
 * enum name.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Delta;

namespace Soulcraft.UI.Buttons
{
    /// <summary>
	/// This class is a soulcraft styled action button.
	/// </summary>
	public class ActionButton : IconButton
	{
        #region Presets

        /// <summary>
        /// Names of the standard state materials. The constructor, SetPresetMaterials and
        /// SetLayout's default branch all assign these, and LoadFromXml rebuilds the disabled
        /// material from DisabledMaterialPresetName.
        /// </summary>
        public const string DefaultMaterialPresetName = "StandardNormal";
        public const string DisabledMaterialPresetName = "StandardDisabled";
        public const string HoveredMaterialPresetName = "StandardMouseover";
        public const string PressedMaterialPresetName = "StandardPressed";

        #endregion


        #region Properties


        /// <summary>
        /// Action state.
        /// </summary>
        [System.ComponentModel.Browsable( true )]
        [System.ComponentModel.DisplayName( "Action State" )]
        [System.ComponentModel.Description( "The action state is only a wrapper for given icon material." )]
        public ActionButtonState ActionState
        {
            get { return this.actionState; }
            set
            {
                // Assigning the current state again does nothing, so the icon material is only
                // recreated on a real change.
                if ( this.actionState != value )
                {
                    this.actionState = value;

                    // set icon
                    string IconMaterialName = "Mini" + this.actionState.ToString();
                    if ( this.actionState == ActionButtonState.Soulcraftsignin )
                        IconMaterialName = "Mini" + ActionButtonState.Continue.ToString();
                    // A new Material object replaces the icon on every state change instead of
                    // renaming the old one.
                    this.IconMaterial = new Delta.UserInterface.Materials.Material( IconMaterialName );
                }
            }
        }
        /// <summary>
        /// Backing field for ActionState; LoadFromXml's legacy branch writes it directly, so that
        /// path does not pass through the setter and leaves IconMaterial as it was.
        /// </summary>
        ActionButtonState actionState;

        #endregion


        #region Xml names

        /// <summary>
        /// Attribute name under which the numeric action state is stored in instance-mode XML.
        /// </summary>
        const string ActionStateProperty = "ActionState";

        #endregion


        /// <summary>
        /// Ctor.
        /// </summary>
        public ActionButton()
            : this( false )
        {
        }


        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="constructFromContent">Should the instance be constructed from content?</param>
        public ActionButton( bool constructFromContent )
            : base( constructFromContent )
        {
            this.Size = new Delta.Utilities.Datatypes.Size( 0.21679688f, 0.05859375f );
            // Going through the property sets the icon as a side effect, giving "MiniLocked", as
            // long as Locked differs from the field's current value.
            this.ActionState = ActionButtonState.Locked;
            this.ButtonLabel.FontSize = 26;
            this.ButtonLabel.FontColor = Delta.Utilities.Datatypes.Color.White;
            // Only the Name of the material objects built by the base is changed;
            // SetPresetMaterials repeats these same four assignments later.
            this.DefaultMaterial.Name = DefaultMaterialPresetName;
            this.DisabledMaterial.Name = DisabledMaterialPresetName;
            this.HoveredMaterial.Name = HoveredMaterialPresetName;
            this.PressedMaterial.Name = PressedMaterialPresetName;
        }


        /// <summary>
        /// Handles dirty flag.
        /// </summary>
        protected internal override void HandleDirtyFlag()
        {
            // The base runs first so that DrawArea is current before the icon rectangle is derived
            // from it.
            base.HandleDirtyFlag();

            // The icon is sized relative to the button, e.g. a draw area of 0.2 by 0.06 gives an
            // icon of about 0.036 by 0.04.
            float iconWidth = DrawArea.Width * 0.18018f;
            float iconHeight = DrawArea.Height * 0.66666f;

            // The icon is right-aligned with a gap of a quarter icon width and centred vertically;
            // with Right 1.0 and icon width 0.036036, the left edge is 1.0 - 0.036036 - 0.009009 =
            // 0.954955.
            float iconLeft = DrawArea.Right - iconWidth - iconWidth * 0.25f;
            float iconTop = DrawArea.Center.Y - iconHeight * 0.5f;

            this.iconDrawArea = new Delta.Utilities.Datatypes.Rectangle(
                new Delta.Utilities.Datatypes.Point( iconLeft, iconTop ),
                new Delta.Utilities.Datatypes.Size( iconWidth, iconHeight ) );
        }


        /// <summary>
        /// Draws the input notification of this element.
        /// </summary>
        protected override void DrawInputNotification()
        {
            // Something is drawn only when this element has an entry in the shared
            // InputNotificationElements map, and the material found there is drawn at its own
            // size.
            Delta.UserInterface.Materials.Material notification;
            // draw notification
            if ( Delta.UserInterface.Base.BaseElement.InputNotificationElements.TryGetValue( this, out notification ) )
            {
                Delta.Utilities.Datatypes.Rectangle area = new Delta.Utilities.Datatypes.Rectangle();
                area.Size = notification.Size;
                // The notification starts at the button's top-left corner and is moved down by
                // three quarters of its own height, e.g. 0.03 for a height of 0.04.
                area.Position = this.DrawArea.Position;
                area.Position.Y += notification.Size.Height * 0.75f;

                // The clip region is the whole screen, not the button, so the notification may
                // extend past the button's edges.
                notification.Draw( area, BralaVan.Screen.Area );
            }
        }


        /// <summary>
        /// Sets the default materials after the action button has got a play state before (and got new materials).
        /// </summary>
        public void SetPresetMaterials()
        {
            // set preset materials
            this.DefaultMaterial.Name = DefaultMaterialPresetName;
            this.DisabledMaterial.Name = DisabledMaterialPresetName;
            this.HoveredMaterial.Name = HoveredMaterialPresetName;
            this.PressedMaterial.Name = PressedMaterialPresetName;
        }


        /// <summary>
        /// Sets the material presets for the play states.
        /// </summary>
        public void SetPlayButtonMaterials()
        {
            // set material presets, for button play states
            this.DefaultMaterial.Name = "PlayStandardNormal";
            this.DisabledMaterial.Name = "PlayStandardDisabled";
            this.HoveredMaterial.Name = "PlayStandardMouseover";
            this.PressedMaterial.Name = "PlayStandardPressed";
        }


        /// <summary>
        /// The looks of an action button.
        /// </summary>
        public enum LayoutType
        {
            /// <summary>
            /// Preset has no case of its own in SetLayout and is handled by the default branch.
            /// </summary>
            Preset,
            Play,
            Recommendation,
            Elite
        }


        /// <summary>
        /// Sets the materials of the given look.
        /// </summary>
        public void SetLayout( LayoutType layout )
        {
            // Every branch renames the same four materials; Preset, and any value not listed, goes
            // to SetPresetMaterials.
            switch ( layout )
            {
                case LayoutType.Play:
                    this.SetPlayButtonMaterials();
                    break;
                case LayoutType.Recommendation:
                    this.DefaultMaterial.Name = "RecommendationStandardNormal";
                    this.DisabledMaterial.Name = "RecommendationStandardDisabled";
                    this.HoveredMaterial.Name = "RecommendationStandardMouseover";
                    this.PressedMaterial.Name = "RecommendationStandardPressed";
                    break;
                case LayoutType.Elite:
                    this.DefaultMaterial.Name = "EliteStandardNormal";
                    this.DisabledMaterial.Name = "EliteStandardDisabled";
                    this.HoveredMaterial.Name = "EliteStandardMouseover";
                    this.PressedMaterial.Name = "EliteStandardPressed";
                    break;
                default:
                    this.SetPresetMaterials();
                    break;
            }
        }


        /// <summary>
        /// Save to XML.
        /// </summary>
        /// <param name="parentNode">XML node of the parent instance.</param>
        /// <param name="info">Additional save to XML information.</param>
        /// <returns>This element as XML node.</returns>
        public override Delta.Utilities.Xml.XmlNode SaveToXml( Delta.Utilities.Xml.XmlNode parentNode, Delta.Utilities.Xml.XmlInfo info )
        {
            Delta.Utilities.Xml.XmlNode node = base.SaveToXml( parentNode, info );

            // Written only in instance mode, as the enum's integer value in invariant culture, so
            // renumbering ActionButtonState changes the meaning of saved data.
            if ( info.Mode == Delta.Utilities.Xml.LoadSaveMode.InstanceMode )
            {
                node.AddAttribute( ActionStateProperty, ( (int)this.ActionState ).ToString( System.Globalization.CultureInfo.InvariantCulture.NumberFormat ) );
            }

            return node;
        }


        /// <summary>
        /// Loads this element from XML.
        /// </summary>
        /// <param name="node">XML node of this instance.</param>
        /// <param name="info">Additional load from XML information.</param>
        public override void LoadFromXml( Delta.Utilities.Xml.XmlNode node, Delta.Utilities.Xml.XmlInfo info )
        {
            base.LoadFromXml( node, info );

            // After the base load, the disabled material is always replaced with a fresh preset
            // material, whatever the base read, and this happens in every mode.
            this.DisabledMaterial = new Delta.UserInterface.Materials.Material( DisabledMaterialPresetName );

            if ( info.Mode == Delta.Utilities.Xml.LoadSaveMode.InstanceMode )
            {
                // Newer data is parsed as an integer and cast, going through the setter so the
                // icon is refreshed; int.Parse throws on text that is not an integer.
                if ( info.CheckVersion( 5 ) )  // save version
                    this.ActionState = (ActionButtonState)int.Parse( node.GetAttribute( ActionStateProperty, false ), System.Globalization.CultureInfo.InvariantCulture.NumberFormat );
                else // legacy save version
                {
                    // Older data holds the enum name; if it does not parse, the state falls back
                    // to Continue.
                    if ( !Enum.TryParse<ActionButtonState>( node.GetAttribute( ActionStateProperty, false ), out this.actionState ) )
                        this.actionState = ActionButtonState.Continue;
                }
            }
        }
	}
}
