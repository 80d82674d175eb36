/*
 * Sets up the shared items page to list weapon equipment, with its own hint and popup text keys,
 * layout content and tab title.
 */
using Delta.UserInterface.Base;
using Soulcraft.Equipment;
using Soulcraft.UI.Hooks;

namespace Soulcraft.UI.Scenes.Pages.SubPages;

[HideFromEditor]
[Delta.Utilities.Helpers.Preloading.UICache]
public class ItemsWeaponsPage : BaseItemsPage
{
    //Main
    public ItemsWeaponsPage() : this(false) { }
    public ItemsWeaponsPage(bool constructFromContent) : base(constructFromContent)
    {
        ItemType = EquipmentType.Weapon;
        sarielsHintTextLoca = "tilecontent_sariel_equipment_weapon";
        sarielsPopupHeaderTextLoca = "popuphead_equipment_weapon";
        sarielsPopupLongTextLoca = "popuptext_equipment_weapon";
        contentName = "CardPanel";
        TitleIdentifier = "tab_equipment2";

        // Registers this page with HookManager under the weapon-page identifier.
        HookManager.RegisterElement(UIElementIdentifier.ItemsPage_Weapon, this);
    }
}
