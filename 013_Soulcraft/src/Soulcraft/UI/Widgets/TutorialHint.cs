/*
 * A fixed-size label set on a tutorial picture, with white centred text. Show makes it visible and
 * sets its text; Close only hides it and leaves the last text in place.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Widgets
{
  public class TutorialHint : Label
  {
    public TutorialHint()
      : base(false)
    {
      this.DefaultMaterial = new Material("TutorialSariel");
      this.PixelSize = new Size(486f, 110f);
      this.PixelTextMargin = new Margin(104f, 7f, 21f, 19f);
      this.HorizontalAlignment = HorizontalAlignmentType.Center;
      this.VerticalAlignment = VerticalAlignmentType.Top;
      this.FontSize = 30;
      this.FontColor = Color.White;
    }

    public void Show(string text)
    {
      this.Visible = true;
      this.Text = text;
    }

    public void Close() => this.Visible = false;
  }
}
