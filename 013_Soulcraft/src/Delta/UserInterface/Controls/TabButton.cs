/*
 * TabButton is a Button that, while IsActive and enabled, draws an extra ActiveMaterial over its
 * area and then draws the normal button on top of it. The constructor builds that material from
 * the default material's name, tinted green, and preloading registers it along with the base
 * materials.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using System.ComponentModel;


namespace Delta.UserInterface.Controls
{
  [Android.Runtime.Preserve(AllMembers = true)]
  [HideFromEditor]
  public class TabButton : Button
  {
    public const string TabButtonKeyword = "PageButton";

    [Browsable(true)]
    [Category("Material")]
    [DisplayName("Active")]
    [Description("Additional material shown when the button is active.")]
    public Material ActiveMaterial { get; set; }

    [Browsable(false)]
    public bool IsActive { get; set; }

    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    public TabButton()
      : this(false)
    { }

    /// <summary>
    /// Constructor for content loading.
    /// </summary>
    /// <param name="constructFromContent"></param>
    public TabButton(bool constructFromContent)
      : base(constructFromContent)
    {
      // Reads DefaultMaterial.Name, so the base constructor must already have set DefaultMaterial;
      // the green tint is set on this separate Material instance rather than on DefaultMaterial.
      ActiveMaterial = new Material(DefaultMaterial.Name);
      ActiveMaterial.BlendColor = Color.Green;
    }

    #endregion

    /// <summary>
    /// Drawing.
    /// </summary>
    protected override void DrawControl()
    {
      
      // The highlight is drawn before the base, so the normal button appearance is layered over
      // it.
      if (IsActive && Enable)
        if (ActiveMaterial != null)
          ActiveMaterial.Draw(DrawArea, ClipArea);

      base.DrawControl();
    }

    /// <summary>
    /// Get preload data.
    /// </summary>
    /// <param name="data">Data struct.</param>
    public override void GetPreloadData(Delta.Utilities.Helpers.Preloading.BasePreloadData data)
    {
      base.GetPreloadData(data);

      if (ActiveMaterial != null)
        data.AddUIMaterial(ActiveMaterial.Name);
    }

  }
}
