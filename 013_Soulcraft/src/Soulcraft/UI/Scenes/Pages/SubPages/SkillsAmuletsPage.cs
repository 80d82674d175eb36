using Delta.UserInterface.Base;
using Soulcraft.Equipment;
using Soulcraft.UI.Hooks;

namespace Soulcraft.UI.Scenes.Pages.SubPages;

[HideFromEditor]
[Delta.Utilities.Helpers.Preloading.UICache]
public class SkillsAmuletsPage : BaseSkillsPage
{
    public SkillsAmuletsPage() : this(false) { }
    public SkillsAmuletsPage(bool constructFromContent) : base(constructFromContent)
    {
        // Limits the list to the skills of this slot.
        SkillType = EquipmentType.Amulet;
        sarielsHintTextLoca = "tilecontent_sariel_skills_magic";
        sarielsPopupHeaderTextLoca = "popuphead_skills_magic";
        sarielsPopupLongTextLoca = "popuptext_skills_magic";
        contentName = "CardPanel";
        TitleIdentifier = "tab_skills2";

        // Registered here so hooks can find this page through its identifier.
        HookManager.RegisterElement(UIElementIdentifier.SkillPage_Magic, this);
    }
}
