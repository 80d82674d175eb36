using Delta.UserInterface.Base;
using Soulcraft.Equipment;
using Soulcraft.UI.Hooks;

namespace Soulcraft.UI.Scenes.Pages.SubPages;

[HideFromEditor]
[Delta.Utilities.Helpers.Preloading.UICache]
public class SkillsWeaponsPage : BaseSkillsPage
{
    public SkillsWeaponsPage() : this(false) { }
    public SkillsWeaponsPage(bool constructFromContent) : base(constructFromContent)
    {
        // Limits the list to the skills of this slot.
        SkillType = EquipmentType.Weapon;
        sarielsHintTextLoca = "tilecontent_sariel_skills_weapon";
        sarielsPopupHeaderTextLoca = "popuphead_skills_weapon";
        sarielsPopupLongTextLoca = "popuptext_skills_weapon";
        contentName = "CardPanel";
        TitleIdentifier = "tab_skills1";

        // Registered here so hooks can find this page through its identifier.
        HookManager.RegisterElement(UIElementIdentifier.SkillPage_Weapon, this);
    }
}
