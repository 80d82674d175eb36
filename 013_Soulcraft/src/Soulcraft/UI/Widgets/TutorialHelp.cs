/*
 * Shows a blinking control-help picture for one tutorial hint, chosen by both the hint and whether
 * a controller or a keyboard is in use. Setting Hint picks the material only when the value
 * changes. Toggling IsController applies the current hint again, so the picture switches to the
 * other input's image.
 */
using Delta.UserInterface.Controls;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Soulcraft.Level;

namespace Soulcraft.UI.Widgets
{
  public class TutorialHelp : Panel
  {
    private const int DefaultWidth = 161;
    private HintType hint;
    private bool isController;

    public HintType Hint
    {
      get => this.hint;
      set
      {
        if (this.hint == value)
          return;
        this.hint = value;
        // ManaHint, and any hint not listed here, leave the material as it was; ManaHint is also
        // the starting value.
        switch (value)
        {
          case HintType.MovementStickHint:
            this.DefaultMaterial.Name = this.IsController ? "HelpKeyboardLStick" : "HelpKeyboardWasd";
            break;
          case HintType.AttackStickHint:
            this.DefaultMaterial.Name = this.IsController ? "HelpControllerA" : "HelpKeyboardLeft";
            break;
          case HintType.ArmorSkillHint:
            this.DefaultMaterial.Name = this.IsController ? "HelpControllerY" : "HelpKeyboardE";
            break;
          case HintType.MovementSkillHint:
            this.DefaultMaterial.Name = this.IsController ? "HelpControllerB" : "HelpKeyboardR";
            break;
          case HintType.MagicSkillButtonHint:
            this.DefaultMaterial.Name = this.IsController ? "HelpControllerX" : "HelpKeyboardQ";
            break;
          case HintType.WeaponAndMagicSkillHint:
            this.DefaultMaterial.Name = this.IsController ? "HelpKeyboardRStick" : "HelpKeyboardUpdown";
            break;
          case HintType.PotionHint:
            this.DefaultMaterial.Name = this.IsController ? "HelpKeyboardRT" : "HelpKeyboardSpace";
            break;
        }
      }
    }

    public bool IsController
    {
      get => this.isController;
      set
      {
        if (this.isController == value)
          return;
        this.isController = value;
        HintType hint = this.hint;
        // The backing field is set to ManaHint first so that the Hint setter's equality check does
        // not return early and the material is picked again. If the current hint is ManaHint
        // itself, nothing changes.
        this.hint = HintType.ManaHint;
        this.Hint = hint;
      }
    }

    public TutorialHelp()
      : base(false)
    {
      this.Dynamic = true;
      this.isController = false;
      this.hint = HintType.ManaHint;
      this.DefaultMaterial = new Material();
      this.DefaultMaterial.KeepAspectRatio = KeepAspectRatioType.Auto;
      this.PixelSize = new Size(160f, 66f);
    }

    protected override void UpdateControl()
    {
      base.UpdateControl();
      // The alpha falls from 1 toward 0.5 over each 500 ms and then jumps back to 1: at 1250 ms
      // the remainder is 250, and 1 - 250 / 1000 gives 0.75.
      this.DefaultMaterial.BlendColor = new Color(this.DefaultMaterial.BlendColor, 1f - BralaVan.Time.Milliseconds % 500L / 1000f);
    }
  }
}
