using Delta.UserInterface.Base;
using Soulcraft.Equipment;
using Soulcraft.UI.Hooks;

namespace Soulcraft.UI.Scenes.Pages.SubPages;

[HideFromEditor]
[Delta.Utilities.Helpers.Preloading.UICache]
public class SkillsArmorPage : BaseSkillsPage
{
    public SkillsArmorPage() : this(false) { }
    public SkillsArmorPage(bool constructFromContent) : base(constructFromContent)
    {
        // Limits the list to the skills of this slot.
        SkillType = EquipmentType.Armor;
        sarielsHintTextLoca = "tilecontent_sariel_skills_armor";
        sarielsPopupHeaderTextLoca = "popuphead_skills_armor";
        sarielsPopupLongTextLoca = "popuptext_skills_armor";
        contentName = "CardPanel";
        TitleIdentifier = "tab_skills4";

        // Registered here so hooks can find this page through its identifier.
        HookManager.RegisterElement(UIElementIdentifier.SkillPage_Armor, this);
    }
}
