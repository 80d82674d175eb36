using Delta.UserInterface.Base;
using Soulcraft.Equipment;
using Soulcraft.UI.Hooks;

namespace Soulcraft.UI.Scenes.Pages.SubPages;

[HideFromEditor]
[Delta.Utilities.Helpers.Preloading.UICache]
public class SkillsBootsPage : BaseSkillsPage
{
    public SkillsBootsPage() : this(false) { }
    public SkillsBootsPage(bool constructFromContent) : base(constructFromContent)
    {
        // Limits the list to the skills of this slot.
        SkillType = EquipmentType.Boots;
        sarielsHintTextLoca = "tilecontent_sariel_skills_movement";
        sarielsPopupHeaderTextLoca = "popuphead_skills_movement";
        sarielsPopupLongTextLoca = "popuptext_skills_movement";
        contentName = "CardPanel";
        TitleIdentifier = "tab_skills3";

        // Registered here so hooks can find this page through its identifier.
        HookManager.RegisterElement(UIElementIdentifier.SkillPage_Move, this);
    }
}
