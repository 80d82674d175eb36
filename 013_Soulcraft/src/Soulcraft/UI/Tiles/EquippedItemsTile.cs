/*
 * Shows the player's six equipped item slots as pictures inside a tile, pulses the picture of one
 * chosen equipment type, and opens the matching tab of the items page when a slot's button is
 * released. AssignReferences looks up the named child panels and buttons and wires the buttons.
 * Refresh reads the player's items to set each slot's material and arrow, and Draw rescales the
 * highlighted picture every frame. The highlight setter and Draw both read the picture panels, so
 * those panels must be assigned before a real equipment type is highlighted.
 */
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Equipment;
using Soulcraft.UI.Scenes.Pages;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles;

[HideFromEditor, UICache]
public class EquippedItemsTile : BaseTile
{
	/// <summary>
	/// Backing field for HightlightedEquipmentType; Invalid means that no slot picture pulses.
	/// </summary>
	private EquipmentType hightlightedEquipmentType;

	protected Panel weaponPicturePanel;
	protected Panel amuletPicturePanel;
	protected Panel bootsPicturePanel;
	protected Panel armorPicturePanel;
	protected Panel helmetPicturePanel;
	protected Panel gemPicturePanel;

	protected Button weaponButton;
	protected Button amuletButton;
	protected Button bootsButton;
	protected Button armorButton;
	protected Button helmetButton;
	protected Button gemButton;

	/// <summary>
	/// Arrow panels beside each slot; Refresh shows one only when the item equipped in that slot is
	/// reported weak against the shop items.
	/// </summary>
	private Panel weaponArrow;
	private Panel amuletArrow;
	private Panel bootsArrow;
	private Panel armorArrow;
	private Panel helmetArrow;
	private Panel gemArrow;

	/// <summary>
	/// Margin and size of the highlighted picture, captured whenever the highlight changes to a
	/// type that has a case below.
	/// </summary>
	private Margin panelBasePosition;
	private Size panelBaseSize;

	public EquipmentType HightlightedEquipmentType
	{
		get => hightlightedEquipmentType;

		// Stores the type, then records the matching picture panel's margin and size. A type
		// without a case, such as Invalid, leaves the previous values untouched. Setting a real
		// type before AssignReferences has run would read a null panel; the constructors set only
		// Invalid, which touches no panel.
		set
		{
			hightlightedEquipmentType = value;

			switch (hightlightedEquipmentType)
			{
				case EquipmentType.Weapon:
					panelBasePosition = weaponPicturePanel.Margin;
					panelBaseSize = weaponPicturePanel.Size;
					return;
				case EquipmentType.Amulet:
					panelBasePosition = amuletPicturePanel.Margin;
					panelBaseSize = amuletPicturePanel.Size;
					return;
				case EquipmentType.Boots:
					panelBasePosition = bootsPicturePanel.Margin;
					panelBaseSize = bootsPicturePanel.Size;
					return;
				case EquipmentType.Armor:
					panelBasePosition = armorPicturePanel.Margin;
					panelBaseSize = armorPicturePanel.Size;
					return;
				case EquipmentType.Helmet:
					panelBasePosition = helmetPicturePanel.Margin;
					panelBaseSize = helmetPicturePanel.Size;
					return;
				case EquipmentType.SecondaryGem:
					panelBasePosition = gemPicturePanel.Margin;
					panelBaseSize = gemPicturePanel.Size;
					return;
			}
		}
	}

	/// <summary>
	/// The parameterless form passes false to the content-loading constructor.
	/// </summary>
	public EquippedItemsTile() : this(false)
	{
		HightlightedEquipmentType = EquipmentType.Invalid;
	}

	public EquippedItemsTile(bool constructFromContent) : base(constructFromContent)
	{
		HightlightedEquipmentType = EquipmentType.Invalid;
		contentName = "EquippedTile";
	}

	public override void Draw()
	{
		// Maps the highlighted type to its picture panel; Invalid and any unlisted type leave it
		// null, so nothing is rescaled.
		Panel hilightedPanel = null;

		switch (HightlightedEquipmentType)
		{
			case EquipmentType.Weapon:
				hilightedPanel = weaponPicturePanel;
				break;
			case EquipmentType.Amulet:
				hilightedPanel = amuletPicturePanel;
				break;
			case EquipmentType.Boots:
				hilightedPanel = bootsPicturePanel;
				break;
			case EquipmentType.Armor:
				hilightedPanel = armorPicturePanel;
				break;
			case EquipmentType.Helmet:
				hilightedPanel = helmetPicturePanel;
				break;
			case EquipmentType.SecondaryGem:
				hilightedPanel = gemPicturePanel;
				break;
		}

		if (hilightedPanel != null)
		{
			const float speed = 0.5f;
			const float scalingMax = 0.05f;

			const float scaleFactor = 1.0f;

			// Scale swings around 1 by at most 0.05: Sin yields -1 to 1, so a result of 1 gives
			// 1.05, -1 gives 0.95 and 0 gives 1.0. The phase is BralaVan.Time.Milliseconds times
			// 0.5, so no state is kept between frames.
			hilightedPanel.Scale = scaleFactor +
				(MathHelper.Sin(BralaVan.Time.Milliseconds * speed) * scalingMax);
		}

		base.Draw();
	}

	public override void AssignReferences()
	{
		// Base references are assigned first; the lookups below then find this tile's children by
		// name. Buttons are null-checked before wiring, but picture and arrow panels are used
		// later without a check, so the layout must contain them.
		base.AssignReferences();

		// Panels
		weaponPicturePanel = this.GetChild<Panel>("WeaponPicture");
		amuletPicturePanel = this.GetChild<Panel>("AmuletPicture");
		bootsPicturePanel = this.GetChild<Panel>("BootsPicture");
		armorPicturePanel = this.GetChild<Panel>("ArmorPicture");
		helmetPicturePanel = this.GetChild<Panel>("HelmetPicture");
		gemPicturePanel = this.GetChild<Panel>("GemPicture");

		// Tints the tile's own background dark blue.
		DefaultMaterial.BlendColor = TileColor_DarkBlue;

		// Buttons
		weaponButton = this.GetChild<Button>("WeaponButton");
		amuletButton = this.GetChild<Button>("AmuletButton");
		bootsButton = this.GetChild<Button>("BootsButton");
		armorButton = this.GetChild<Button>("ArmorButton");
		helmetButton = this.GetChild<Button>("HelmetButton");
		gemButton = this.GetChild<Button>("GemButton");

		weaponArrow = this.GetChild<Panel>("WeaponArrow");
		amuletArrow = this.GetChild<Panel>("AmuletArrow");
		bootsArrow = this.GetChild<Panel>("BootsArrow");
		armorArrow = this.GetChild<Panel>("ArmorArrow");
		helmetArrow = this.GetChild<Panel>("HelmetArrow");
		gemArrow = this.GetChild<Panel>("GemArrow");

		// Each slot button opens its own items tab on release; a button absent from the layout is
		// simply not wired.
		if (weaponButton != null)
		{
			weaponButton.Released += OnWeaponButtonClicked;
		}

		if (amuletButton != null)
		{
			amuletButton.Released += OnAmuletButtonClicked;
		}

		if (bootsButton != null)
		{
			bootsButton.Released += OnBootsButtonClicked;
		}

		if (armorButton != null)
		{
			armorButton.Released += OnArmorButtonClicked;
		}

		if (helmetButton != null)
		{
			helmetButton.Released += OnHelmetButtonClicked;
		}

		if (gemButton != null)
		{
			gemButton.Released += OnGemButtonClicked;
		}
	}

	public override void Refresh()
	{
		base.Refresh();

		// Skipped in the editor and until a root scene with a player exists, which leaves the
		// slots as they were.
		if (!BaseElement.IsInEditor && Program.RootScene != null && Program.RootScene.Player != null)
		{
			var player = Program.RootScene.Player;

			// Each call pairs a slot's picture and arrow with its EquipmentType, whose integer
			// value indexes the player's item array, and with the material shown while that slot
			// is empty.
			RefreshItemSlot(weaponPicturePanel, weaponArrow, EquipmentType.Weapon, "ItemsWeapon");
			RefreshItemSlot(amuletPicturePanel, amuletArrow, EquipmentType.Amulet, "ItemsAmulets");
			RefreshItemSlot(bootsPicturePanel, bootsArrow, EquipmentType.Boots, "ItemsBoots");
			RefreshItemSlot(armorPicturePanel, armorArrow, EquipmentType.Armor, "ItemsArmor");
			RefreshItemSlot(helmetPicturePanel, helmetArrow, EquipmentType.Helmet, "ItemsHelmet");
			RefreshItemSlot(gemPicturePanel, gemArrow, EquipmentType.SecondaryGem, "ItemsGems");
		}
	}

	/// <summary>
	/// For a filled slot, makes the picture visible, shows the item's material and shows the arrow
	/// if ItemHelper.IsItemWeak reports the item weak against the shop items. For an empty slot,
	/// swaps in the given placeholder material and hides the arrow, while the picture's visibility
	/// is left as it was.
	/// </summary>
	private void RefreshItemSlot(Panel slotPicturePanel, Panel slotArrowPanel, EquipmentType slotEquipmentType, string slotEmptyMaterialName)
	{
		if (player.Items[(int)slotEquipmentType] != null)
		{
			slotPicturePanel.Visible = true;
			slotPicturePanel.DefaultMaterial.Name = player.Items[(int)slotEquipmentType].MaterialName;
			slotArrowPanel.Visible = ItemHelper.IsItemWeak(player.Items[(int)slotEquipmentType], player.ShopItems);
		}
		else
		{
			slotPicturePanel.DefaultMaterial.Name = slotEmptyMaterialName;
			slotArrowPanel.Visible = false;
		}
	}

	/// <summary>
	/// The release handlers differ only in which sub-page type they fetch from the root scene; each
	/// then goes through SwitchToPage.
	/// </summary>
	private void OnWeaponButtonClicked(BaseControl sender)
	{
		var playerInventoryItemsWeaponsPage = rootScene.GetUIInstance<ItemsWeaponsPage>();

		SwitchToPage(playerInventoryItemsWeaponsPage);
	}

	private void OnAmuletButtonClicked(BaseControl sender)
	{
		var playerInventoryItemsMagicsPage = rootScene.GetUIInstance<ItemsAmuletsPage>();

		SwitchToPage(playerInventoryItemsMagicsPage);
	}

	private void OnBootsButtonClicked(BaseControl sender)
	{
		var playerInventoryItemsMovementPage = rootScene.GetUIInstance<ItemsBootsPage>();

		SwitchToPage(playerInventoryItemsMovementPage);
	}

	private void OnArmorButtonClicked(BaseControl sender)
	{
		var playerInventoryItemsArmorPage = rootScene.GetUIInstance<ItemsArmorPage>();

		SwitchToPage(playerInventoryItemsArmorPage);
	}

	private void OnHelmetButtonClicked(BaseControl sender)
	{
		var playerInventoryItemsHelmetsPage = rootScene.GetUIInstance<ItemsHelmetsPage>();

		SwitchToPage(playerInventoryItemsHelmetsPage);
	}

	private void OnGemButtonClicked(BaseControl sender)
	{
		var playerInventoryItemsGemsPage = rootScene.GetUIInstance<ItemsGemsPage>();

		SwitchToPage(playerInventoryItemsGemsPage);
	}

	/// <summary>
	/// Finds the destination's position among the items page's sub-pages and switches to that tab
	/// index. For example, a match at the third entry calls SwitchTab(2). If the destination is not
	/// a BaseSubPage or is not listed, no tab changes.
	/// </summary>
	private void SwitchToPage(BasePage destinationPage)
	{
		var mainPage = rootScene.GetUIInstance<ItemsPage>();

		var subPages = mainPage.GetSubPages();

		for (var i = 0; i < subPages.Count; i++)
		{
			if (destinationPage as BaseSubPage == subPages[i])
			{
				mainPage.SwitchTab(i);
				return;
			}
		}
	}
}
