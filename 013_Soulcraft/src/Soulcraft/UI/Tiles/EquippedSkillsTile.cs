/*
 * Shows the player's four equipped skills plus a guardian slot in a tile, pulses one chosen slot,
 * and opens the matching tab of the skills page when a slot's button is released. AssignReferences
 * looks up the skill pictures, the outer slot panels and the buttons by name. Refresh fills the
 * four skill pictures from the player's skill system, and Draw rescales the highlighted panel
 * every frame. Equipment types stand in for skill slots here: Weapon, Amulet, Boots and Armor
 * select the four slot panels, and Invalid selects the guardian picture.
 */
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Equipment;
using Soulcraft.UI.Scenes.Pages;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Tiles;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Tiles;

[HideFromEditor, UICache]
public class EquippedSkillsTile : BaseTile
{
	/// <summary>
	/// Backing field for the highlight; unlike in the items tile, Invalid here means the guardian
	/// slot rather than no slot.
	/// </summary>
	private EquipmentType hightlightedEquipmentType;

	/// <summary>
	/// Outer slot panels; for the four regular slots, these panels, not the skill pictures, are
	/// what the highlight rescales.
	/// </summary>
	private Panel weaponPanel;
	private Panel magicPanel;
	private Panel movementPanel;
	private Panel armorPanel;

	/// <summary>
	/// Skill pictures; Refresh shows or hides the four regular ones.
	/// </summary>
	private Panel weaponSkillPanel;
	private Panel magicSkillPanel;
	private Panel movementSkillPanel;
	private Panel armorSkillPanel;
	private Panel guardianSkillPanel;

	private Button weaponSkillButton;
	private Button magicSkillButton;
	private Button movementSkillButton;
	private Button armorSkillButton;
	private Button guardianSkillButton;

	private Margin panelBasePosition;
	private Size panelBaseSize;

	public EquipmentType HightlightedEquipmentType
	{
		get => hightlightedEquipmentType;

		set
		{
			hightlightedEquipmentType = value;

			switch (hightlightedEquipmentType)
			{
				case EquipmentType.Weapon:
					panelBasePosition = weaponPanel.Margin;
					panelBaseSize = weaponPanel.Size;
					return;
				case EquipmentType.Amulet:
					panelBasePosition = magicPanel.Margin;
					panelBaseSize = magicPanel.Size;
					return;
				case EquipmentType.Boots:
					panelBasePosition = movementPanel.Margin;
					panelBaseSize = movementPanel.Size;
					return;
				case EquipmentType.Armor:
					panelBasePosition = armorPanel.Margin;
					panelBaseSize = armorPanel.Size;
					return;
				// The constructor sets Invalid before AssignReferences has run, while
				// guardianSkillPanel is still null, so this case checks it. The other cases assume
				// their panels are already assigned.
				case EquipmentType.Invalid:
					if (guardianSkillPanel != null)
					{
						panelBasePosition = guardianSkillPanel.Margin;
						panelBaseSize = guardianSkillPanel.Size;
					}
					return;
			}
		}
	}

	public EquippedSkillsTile() : this(false){ }

	public EquippedSkillsTile(bool constructFromContent) : base(constructFromContent)
	{
		HightlightedEquipmentType = EquipmentType.Invalid;
		contentName = "EquippedSkillsTile";
	}

	public override void Draw()
	{
		Panel hilightedPanel = null;

		switch (HightlightedEquipmentType)
		{
			case EquipmentType.Weapon:
				hilightedPanel = weaponPanel;
				break;
			case EquipmentType.Amulet:
				hilightedPanel = magicPanel;
				break;
			case EquipmentType.Boots:
				hilightedPanel = movementPanel;
				break;
			case EquipmentType.Armor:
				hilightedPanel = armorPanel;
				break;
			// Invalid is the default, so after construction the guardian picture pulses unless
			// another type is set.
			case EquipmentType.Invalid:
				hilightedPanel = guardianSkillPanel;
				break;
		}

		if (hilightedPanel != null)
		{
			const float speed = 0.5f;
			const float scalingMax = 0.05f;

			const float scaleFactor = 1.0f;

			// The pulse matches the items tile: 1 plus Sin(time * 0.5) * 0.05, which ranges from
			// 0.95 to 1.05.
			hilightedPanel.Scale = scaleFactor +
				(MathHelper.Sin(BralaVan.Time.Milliseconds * speed) * scalingMax);
		}

		base.Draw();
	}

	public override void AssignReferences()
	{
		base.AssignReferences();

		// Panels
		weaponSkillPanel = this.GetChild<Panel>("WeaponSkillPicture");
		magicSkillPanel = this.GetChild<Panel>("MagicSkillPicture");
		movementSkillPanel = this.GetChild<Panel>("MovementSkillPicture");
		armorSkillPanel = this.GetChild<Panel>("ArmorSkillPicture");
		guardianSkillPanel = this.GetChild<Panel>("GuardianSkillPicture");

		DefaultMaterial.BlendColor = TileColor_DarkBlue;

		// Buttons
		weaponSkillButton = this.GetChild<Button>("WeaponSkillButton");
		magicSkillButton = this.GetChild<Button>("MagicSkillButton");
		movementSkillButton = this.GetChild<Button>("MovementSkillButton");
		armorSkillButton = this.GetChild<Button>("ArmorSkillButton");
		guardianSkillButton = this.GetChild<Button>("GuardianSkillButton");

		// Panels
		weaponPanel = this.GetChild<Panel>("WeaponSkill");
		magicPanel = this.GetChild<Panel>("MagicSkill");
		movementPanel = this.GetChild<Panel>("MovementSkill");
		armorPanel = this.GetChild<Panel>("ArmorSkill");

		if (weaponSkillButton != null)
		{
			weaponSkillButton.Released += OnWeaponSkillClicked;
		}

		if (magicSkillButton != null)
		{
			magicSkillButton.Released += OnMagicSkillClicked;
		}

		if (movementSkillButton != null)
		{
			movementSkillButton.Released += OnMovementSkillClicked;
		}

		if (armorSkillButton != null)
		{
			armorSkillButton.Released += OnArmorSkillClicked;
		}

		if (guardianSkillButton != null)
		{
			guardianSkillButton.Released += OnGuardianSkillSelected;
		}
	}

	public override void Refresh()
	{
		base.Refresh();

		// Skipped in the editor and until the root scene has a player.
		if (!BaseElement.IsInEditor && Program.RootScene != null && Program.RootScene.Player != null)
		{
			var player = Program.RootScene.Player;


			// Skill slots sit at fixed indices: 0 weapon, 1 magic, 2 movement and 3 armor, each
			// matched to its picture panel. An empty slot hides its picture instead of showing a
			// placeholder.
			if (player.SkillSystem.Skills[0] != null)
			{
				weaponSkillPanel.Visible = true;
				weaponSkillPanel.DefaultMaterial.Name = player.SkillSystem.Skills[0].MaterialName;
			}
			else
			{
				weaponSkillPanel.Visible = false;
			}

			if (player.SkillSystem.Skills[1] != null)
			{
				magicSkillPanel.Visible = true;
				magicSkillPanel.DefaultMaterial.Name = player.SkillSystem.Skills[1].MaterialName;
			}
			else
			{
				magicSkillPanel.Visible = false;
			}

			if (player.SkillSystem.Skills[2] != null)
			{
				movementSkillPanel.Visible = true;
				movementSkillPanel.DefaultMaterial.Name = player.SkillSystem.Skills[2].MaterialName;
			}
			else
			{
				movementSkillPanel.Visible = false;
			}

			if (player.SkillSystem.Skills[3] != null)
			{
				armorSkillPanel.Visible = true;
				armorSkillPanel.DefaultMaterial.Name = player.SkillSystem.Skills[3].MaterialName;
			}
			else
			{
				armorSkillPanel.Visible = false;
			}

			var guardian = player.GuardianSpirit;
		}
	}

	/// <summary>
	/// Each handler fetches its skills sub-page from the root scene and hands it to SwitchToPage;
	/// the guardian button leads to the guardian sub-page.
	/// </summary>
	private void OnWeaponSkillClicked(BaseControl sender)
	{
		var playerInventoryItemsWeaponsPage = rootScene.GetUIInstance<SkillsWeaponsPage>();

		SwitchToPage(playerInventoryItemsWeaponsPage);
	}

	private void OnMagicSkillClicked(BaseControl sender)
	{
		var playerInventoryItemsMagicsPage = rootScene.GetUIInstance<SkillsAmuletsPage>();

		SwitchToPage(playerInventoryItemsMagicsPage);
	}

	private void OnMovementSkillClicked(BaseControl sender)
	{
		var playerInventoryItemsMovementPage = rootScene.GetUIInstance<SkillsBootsPage>();

		SwitchToPage(playerInventoryItemsMovementPage);
	}

	private void OnArmorSkillClicked(BaseControl sender)
	{
		var playerInventoryItemsArmorPage = rootScene.GetUIInstance<SkillsArmorPage>();

		SwitchToPage(playerInventoryItemsArmorPage);
	}

	private void OnGuardianSkillSelected(BaseControl sender)
	{
		var playerInventoryItemsGuardianPage = rootScene.GetUIInstance<SkillsGuardianPage>();

		SwitchToPage(playerInventoryItemsGuardianPage);
	}

	/// <summary>
	/// The lookup matches the items tile but runs against the skills page. The tab index is the
	/// destination's position in GetSubPages, and when nothing matches the tab stays unchanged.
	/// </summary>
	private void SwitchToPage(BasePage destinationPage)
	{
		var mainPage = rootScene.GetUIInstance<SkillsPage>();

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
