/*
 * Extends the engine slider with a fixed look and two end icons: an empty one at the low end and a
 * full one at the high end. The constructor sets the track, knob and icon materials and their
 * sizes. DrawControl draws the base slider and then places the icons just outside the track: left
 * and right when horizontal, above and below otherwise. GetPreloadData requests both icon
 * materials. SaveToXml and LoadFromXml round-trip the icon sizes as strings and each icon as a
 * list holding at most one material.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Delta;

namespace Soulcraft.UI.Controls
{
	/// <summary>
	/// Soulcraft styled slider.
	/// </summary>
	public class SoulcraftSlider : Delta.UserInterface.Controls.Slider
	{
        #region Properties

        /// <summary>
        /// Icon for full slider.
        /// </summary>
        [System.ComponentModel.Browsable( true )]
        [System.ComponentModel.DisplayName( "Full icon" )]
        [System.ComponentModel.Description( "Icon for full slider" )]
        public Delta.UserInterface.Materials.Material FullIcon
        {
            // May be null; drawing, preloading and saving each skip a null icon.
            get;
            set;
        }

        /// <summary>
        /// Icon for empty slider.
        /// </summary>
        [System.ComponentModel.Browsable( true )]
        [System.ComponentModel.DisplayName( "Full icon" )]
        [System.ComponentModel.Description( "Icon for empty slider" )]
        public Delta.UserInterface.Materials.Material EmptyIcon
        {
            get;
            set;
        }

        /// <summary>
        /// Size of the full icon.
        /// </summary>
        [System.ComponentModel.Browsable( true )]
        [System.ComponentModel.DisplayName( "Full icon Size" )]
        [System.ComponentModel.Description( "Size of the full icon." )]
        public Delta.Utilities.Datatypes.Size FullIconSize
        {
            // Icon sizes are used as given, not derived from Size, so resizing the slider leaves
            // the icons unchanged.
            get;
            set;
        }

        /// <summary>
        /// Size of the empty icon.
        /// </summary>
        [System.ComponentModel.Browsable( true )]
        [System.ComponentModel.DisplayName( "Empty icon Size" )]
        [System.ComponentModel.Description( "Size of the empty icon." )]
        public Delta.Utilities.Datatypes.Size EmptyIconSize
        {
            get;
            set;
        }
        #endregion

        #region Xml names

        /// <summary>
        /// EmptyIconProperty and FullIconProperty name the material lists written by ListToXml,
        /// while the two Size names are plain attributes.
        /// </summary>
        private const string EmptyIconProperty = "EmptyIcon";
        private const string EmptyIconSizeProperty = "EmptyIconSize";

        private const string FullIconProperty = "FullIcon";
        private const string FullIconSizeProperty = "FullIconSize";

        #endregion


        /// <summary>
        /// Ctor.
        /// </summary>
        public SoulcraftSlider()
            : this( false )
        {
        }


        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="constructFromContent">Should the instance be constructed from content?</param>
        public SoulcraftSlider( bool constructFromContent )
            : base( constructFromContent )
        {
            // Both orientation materials are created up front; DefaultMaterial then refers to the
            // same object as HorizontalMaterial, so a new slider starts with the horizontal track.
            VerticalMaterial = new Delta.UserInterface.Materials.Material("MusicLineVertical");
            HorizontalMaterial= new Delta.UserInterface.Materials.Material("MusicLine");
            DefaultMaterial = HorizontalMaterial;
            SliderMaterial = new Delta.UserInterface.Materials.Material( "DotNormal" );
            Size = new Delta.Utilities.Datatypes.Size( 0.3955078f, 0.0107421875f );
            SliderSize = new Delta.Utilities.Datatypes.Size( 0.0390625f, 0.0390625f );
            FullIcon = new Delta.UserInterface.Materials.Material( "MusicLoud" );
            // The two icons have different widths but the same height, so they line up on a
            // horizontal track.
            FullIconSize = new Delta.Utilities.Datatypes.Size( 0.037109375f, 0.029296875f );
            EmptyIcon = new Delta.UserInterface.Materials.Material( "MusicSilent" );
            EmptyIconSize = new Delta.Utilities.Datatypes.Size( 0.021484375f, 0.029296875f );
        }


        /// <summary>
        /// Draws this element.
        /// </summary>
        protected override void DrawControl()
        {
            // The base control is drawn first, so the icons are painted on top of it.
            base.DrawControl();

            //Show Silent and Loud Symbol
            if ( this.Orientation == Delta.UserInterface.LayoutProperties.OrientationType.Horizontal )
            {
                // Horizontal case: the empty icon's right edge touches the track's left edge and
                // it is centred on the track's mid-line, e.g. Left 0.3 and Center.Y 0.5 with the
                // default size give x 0.2785 and y about 0.4854.
                if ( EmptyIcon != null )
                {
                    Delta.Utilities.Datatypes.Rectangle destination = new Delta.Utilities.Datatypes.Rectangle(
                        this.DrawArea.Left - EmptyIconSize.Width,
                        this.DrawArea.Center.Y - EmptyIconSize.HeightHalf,
                        EmptyIconSize.Width,
                        EmptyIconSize.Height );

                    // The icon is drawn with the slider's own ClipArea as its clip region.
                    EmptyIcon.Draw( destination, this.ClipArea );
                }

                // The full icon starts exactly at the right edge, with no gap, and is centred
                // vertically in the same way.
                if ( FullIcon != null )
                {
                    Delta.Utilities.Datatypes.Rectangle destination = new Delta.Utilities.Datatypes.Rectangle(
                        this.DrawArea.Right,
                        this.DrawArea.Center.Y - FullIconSize.HeightHalf,
                        FullIconSize.Width,
                        FullIconSize.Height );

                    FullIcon.Draw( destination, this.ClipArea );
                }
            }
            else
            {
                // Vertical case: the empty icon sits directly above Top and the full icon directly
                // below Bottom. Both are centred on the Left edge line, so half of each icon lies
                // left of DrawArea.
                if ( EmptyIcon != null )
                {
                    Delta.Utilities.Datatypes.Rectangle destination = new Delta.Utilities.Datatypes.Rectangle(
                        this.DrawArea.Left - EmptyIconSize.WidthHalf,
                        this.DrawArea.Top - EmptyIconSize.Height,
                        EmptyIconSize.Width,
                        EmptyIconSize.Height );

                    EmptyIcon.Draw( destination, this.ClipArea );
                }

                if ( FullIcon != null )
                {
                    Delta.Utilities.Datatypes.Rectangle destination = new Delta.Utilities.Datatypes.Rectangle(
                        this.DrawArea.Left - FullIconSize.WidthHalf,
                        this.DrawArea.Bottom,
                        FullIconSize.Width,
                        FullIconSize.Height );

                    FullIcon.Draw( destination, this.ClipArea );
                }
            }
        }


        /// <summary>
        /// Gets the preload data.
        /// </summary>
        /// <param name="data">Preload data object that can be used to request preloading.</param>
        public override void GetPreloadData( Delta.Utilities.Helpers.Preloading.BasePreloadData data )
        {
            // Icons are requested by material name, and only when they are set.
            base.GetPreloadData( data );
            if ( this.FullIcon != null )
                data.AddUIMaterial( FullIcon.Name );
            if ( this.EmptyIcon != null )
                data.AddUIMaterial( EmptyIcon.Name );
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

            // Outside instance mode, nothing beyond the base data is written.
            if ( info.Mode == Delta.Utilities.Xml.LoadSaveMode.InstanceMode )
            {
                // write properties as attributes
                node.AddAttribute( EmptyIconSizeProperty, EmptyIconSize.ToString() );
                node.AddAttribute( FullIconSizeProperty, FullIconSize.ToString() );

                // write materials
                System.Collections.Generic.IList<Delta.UserInterface.Materials.Material> list = new System.Collections.Generic.List<Delta.UserInterface.Materials.Material>();
                // Each icon is written as a list with zero or one entry, so a null icon produces
                // an empty list rather than being left out.
                if ( EmptyIcon != null )
                    list.Add( EmptyIcon );
                info.ListToXml<Delta.UserInterface.Materials.Material>( node, EmptyIconProperty, list );
                // A fresh list is made so that the full-icon list does not also carry the empty
                // icon.
                list = new System.Collections.Generic.List<Delta.UserInterface.Materials.Material>();
                if ( FullIcon != null )
                    list.Add( FullIcon );
                info.ListToXml<Delta.UserInterface.Materials.Material>( node, FullIconProperty, list );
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
            // Unlike in SaveToXml, the reads below are not limited to instance mode.
            base.LoadFromXml( node, info );

            // read properties from attributes
            this.EmptyIconSize = Delta.Utilities.Datatypes.Size.FromString( node.GetAttribute( EmptyIconSizeProperty, false ) );
            // Size.FromString parses the text that Size.ToString wrote during saving, so the two
            // formats must stay in step.
            this.FullIconSize = Delta.Utilities.Datatypes.Size.FromString( node.GetAttribute( FullIconSizeProperty, false ) );

            // read materials from xml
            System.Collections.Generic.IList<Delta.UserInterface.Materials.Material> list = info.ListFromXml<Delta.UserInterface.Materials.Material>( node, EmptyIconProperty );
            // Only the first entry is used. An empty list keeps the constructor's icon, so an icon
            // saved as null comes back as the default material, not as null.
            if ( list.Count > 0 )
                this.EmptyIcon = list[0];
            list = info.ListFromXml<Delta.UserInterface.Materials.Material>( node, FullIconProperty );
            if ( list.Count > 0 )
                this.FullIcon = list[0];
        }
	}
}
