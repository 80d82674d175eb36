using System;
using System.Diagnostics.CodeAnalysis;

using Delta;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Delta.Utilities.Helpers.Preloading;
using System.ComponentModel;
using Soulcraft.UI.Scenes;
using Delta.UserInterface.Base;

namespace Soulcraft.UI.Buttons
{
    /// <summary>
    /// Base button of all soulcraft buttons.
    /// </summary>
    public abstract class BaseButton : Delta.UserInterface.Controls.Button
	{
        /// <summary>
        /// Only ActionButton uses this fade; it goes on between frames.
        /// </summary>
        float notificationAlpha;
 
        #region Properties


        /// <summary>
        /// Click sound name of the button.
        /// </summary>
        [Category( "Common" )]
        [DisplayName( "Click Sound Name" )]
        [Description( "Click sound name of the button." )]
        [Browsable( true )]
        public string SoundName { get; set; }




        #endregion


        #region Xml names

        private const string SoundNameProperty = "SoundName";


        #endregion


        /// <summary>
        /// Ctor.
        /// </summary>
        public BaseButton()
            : this( false )
        {

        }


        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="constructFromContent">Should the instance be constructed from content?</param>
        public BaseButton( bool constructFromContent )
            : base( constructFromContent )
        {
            this.SoundName = "general_pickup_sword";
        }


        public override void Draw()
        {
            base.Draw();
            // The badge is drawn after the base, on top of it, aligned with the button's top-right
            // corner.
            if (this.Visible && BaseElement.NotifiedElements.Contains(this))
            {
                Rectangle area = new Rectangle();
                area.Size = RootScene.NotificationMaterial.Size;
                area.Position = this.DrawArea.Position;
                area.Position.X += (DrawArea.Size.Width - area.Size.Width);

                if(this is ActionButton)
                    notificationAlpha = notificationAlpha < 0.1f? 1.0f : notificationAlpha - Delta.Utilities.Helpers.MathHelper.Sin(75 * BralaVan.Time.Delta);
                else
                    notificationAlpha = 1.0f;
                // The shared RootScene material is changed in place, so its alpha carries over to
                // every button that draws it after this one.
                RootScene.NotificationMaterial.BlendColor = new Delta.Utilities.Datatypes.Color(
                    RootScene.NotificationMaterial.BlendColor, notificationAlpha );


                RootScene.NotificationMaterial.Draw( area, BralaVan.Screen.Area );
            }
        }


        /// <summary>
        /// Gets the preload data.
        /// </summary>
        /// <param name="data">Preload data object that can be used to request preloading.</param>
        public override void GetPreloadData( BasePreloadData data )
        {
            base.GetPreloadData( data );

            // An empty name means no sound; a null name still passes this test and goes on to the
            // calls.
            if ( SoundName != "" ) 
                data.AddSound( SoundName );
        }


        /// <summary>
        /// Is called when the click on this element corresponding with the current cursor/finger position is released.
        /// </summary>
        /// <param name="screenPosition">Screen/viewport-space position.</param>
        protected override void OnReleased( Point screenPosition )
        {
            // The sound plays before the base handles the release, so it starts before any click
            // handlers run.
            if ( SoundName != "" )
                Soulcraft.Engine.Sound.Play( SoundName );

            base.OnReleased( screenPosition );
        }


        /// <summary>
        /// Save to XML.
        /// </summary>
        /// <param name="parentNode">XML node of the parent instance.</param>
        /// <param name="info">Additional save to XML information.</param>
        /// <returns>This element as XML node.</returns>
        public override XmlNode SaveToXml( XmlNode parentNode, XmlInfo info )
        {
            XmlNode node = base.SaveToXml( parentNode, info );

            if ( info.Mode == LoadSaveMode.InstanceMode )
            {
                node.AddAttribute( SoundNameProperty, this.SoundName );
            }

            return node;
        }


        /// <summary>
        /// Loads this element from XML.
        /// </summary>
        /// <param name="node">XML node of this instance.</param>
        /// <param name="info">Additional load from XML information.</param>
        public override void LoadFromXml( XmlNode node, XmlInfo info )
        {
            base.LoadFromXml( node, info );

            if ( info.Mode == LoadSaveMode.InstanceMode )
            {
                // A missing attribute replaces the constructor default with whatever GetAttribute
                // returns.
                this.SoundName = node.GetAttribute( SoundNameProperty, false );
            }
        }
	}
}
