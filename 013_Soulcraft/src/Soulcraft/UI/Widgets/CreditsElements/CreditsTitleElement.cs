/*
 * Holds one uppercased title line for the credits, sized with the scaled game font and drawn with
 * a fading alpha.
 */
using System;
using Delta.Utilities.Datatypes;
using Delta.Rendering.Basics.Fonts;

namespace Soulcraft.UI.Widgets.CreditsElements
{
	/// <summary>
	/// Should be used for all CreditsElement that should be of title type. 
	/// Creates proper font and initializes common properties
	/// </summary>
	public class CreditsTitleElement : CreditsElement
	{
		public string Title { get; set; }
		public Font Font { get; set; }
		public Color Color { get; set; }
		
		public CreditsTitleElement() : this( "" ) {}
		public CreditsTitleElement( string setText ) : base( CreditsElementType.Title )
		{
			// A null text throws here; the parameterless constructor passes an empty string
			// instead.
			this.Title = setText.ToUpper();
			this.Font = Font.GetFont( Font.GameFontName, Font.GetScaledFontSize( 30 ), Delta.Rendering.Enums.RenderLayer.UI );
			this.Color = Color.White;
			
			// An empty title leaves DrawArea unset; otherwise its width includes two trailing
			// spaces of padding.
			if( this.Title != "" )
			{
				this.DrawArea = new Rectangle( 0, 0, this.Font.TextWidth( this.Title + "  " ), this.Font.LineHeight );
			}
			this.Margin = new Point( this.Font.LineHeight * 0.25f, this.Font.LineHeight * 0.25f );
			
			this.FadeIn = this.Font.LineHeight;
			this.FadeOut = this.Font.LineHeight;
		}
		
		public override void Draw()
		{
			base.Draw();
			
			if( this.Title != null && this.Font != null )
			{
				// Replaces the alpha with FadeValue each frame while keeping the color channels,
				// so the stored Color carries the last fade value.
				this.Color = new Color( this.Color, this.FadeValue );
				this.Font.Write( this.DrawArea, this.Title, this.Color, 0f, Delta.Rendering.Basics.Fonts.TextAlignmentType.Left );
			}
		}
	}
}
