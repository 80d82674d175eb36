using System.Collections.Generic;
using System.ComponentModel;

using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Xml;

namespace Soulcraft.UI.Buttons
{
    /// <summary>
    /// Soulcraft button that draws an icon over its background. Derived buttons place the icon by
    /// setting iconDrawArea when the layout changes; by default it fills the button.
    /// </summary>
    public class IconButton : BaseButton
    {
        #region Properties

        /// <summary>
        /// Icon drawn over the button.
        /// </summary>
        [Category( "Material" )]
        [DisplayName( "Icon" )]
        [Description( "Icon drawn over the button." )]
        [Browsable( true )]
        public Material IconMaterial { get; set; }

        #endregion


        /// <summary>
        /// Where the icon is drawn.
        /// </summary>
        protected Rectangle iconDrawArea;


        #region Xml names

        private const string IconMaterialProperty = "IconMaterial";

        #endregion


        /// <summary>
        /// Ctor.
        /// </summary>
        public IconButton()
            : this( false )
        {
        }


        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="constructFromContent">Should the instance be constructed from content?</param>
        public IconButton( bool constructFromContent )
            : base( constructFromContent )
        {
            this.DisabledMaterial = new Material( "DefaultButtonBackground" );
            this.IconMaterial = new Material();
        }


        /// <summary>
        /// Handles dirty flag.
        /// </summary>
        protected internal override void HandleDirtyFlag()
        {
            base.HandleDirtyFlag();
            this.iconDrawArea = this.DrawArea;
        }


        /// <summary>
        /// Draws the button and its icon.
        /// </summary>
        protected override void DrawControl()
        {
            base.DrawControl();

            if ( this.IconMaterial != null && !string.IsNullOrEmpty( this.IconMaterial.Name ) )
                this.IconMaterial.Draw( this.iconDrawArea, this.ClipArea );
        }


        /// <summary>
        /// Gets the preload data.
        /// </summary>
        /// <param name="data">Preload data object that can be used to request preloading.</param>
        public override void GetPreloadData( BasePreloadData data )
        {
            base.GetPreloadData( data );

            if ( this.IconMaterial != null && !string.IsNullOrEmpty( this.IconMaterial.Name ) )
                data.AddUIMaterial( this.IconMaterial.Name );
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

            IList<Material> icons = new List<Material>();
            if ( this.IconMaterial != null )
                icons.Add( this.IconMaterial );
            info.ListToXml( node, IconMaterialProperty, icons );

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

            IList<Material> icons = info.ListFromXml<Material>( node, IconMaterialProperty );
            if ( icons.Count > 0 )
                this.IconMaterial = icons[0];
        }
    }
}
