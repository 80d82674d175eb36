/*
 * Fills a statistics sub-page with the player's current totals each time it opens.
 * AssignReferences binds the left panel and the labels by child name, and Open relies on those
 * bindings. On the first open, Open builds one equipped-items tile, and it refreshes that tile on
 * every open. It then adds up every buff of every equipped item in a fresh BuffProperties and
 * writes each total into its label, often with a percentage derived from it.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Pages.SubPages;

[HideFromEditor]
[Delta.Utilities.Helpers.Preloading.UICache]
public class ItemsStatsPage : BaseSubPage
{
    //Children
    EquippedItemsTile equippedItemsTile = null!;
    Panel leftCardPanel = null!;

    Label healthValue = null!;
    Label armorLabel = null!;
    Label magicResistanceLabel = null!;
    Label blockLabel = null!;
    Label movementSpeedLabel = null!;

    Label manaLabel = null!;
    Label manaRegLabel = null!;
    Label manacostReductionLabel = null!;
    Label cooldownReductionLabel = null!;

    Label damageLabel = null!;
    Label critChanceLabel = null!;
    Label critDamageLabel = null!;
    Label stunChanceLabel = null!;
    Label slowChanceLabel = null!;

    Label weaponDamageLabel = null!;
    Label magicDamageLabel = null!;

    //Main
    public ItemsStatsPage() : this(false) { }
    public ItemsStatsPage(bool constructFromContent) : base(constructFromContent)
    {
        contentName = "StatisticsBlock";
        TitleIdentifier = "tab_equipment1";
    }

    public override void Open()
    {
        base.Open();
        cardPanel.LockScrolling = true;
        // The tile is cloned and added only on the first open. Later opens reuse it and only
        // refresh it, so the left panel never gets a second tile.
        if (equippedItemsTile == null)
        {
            equippedItemsTile = rootScene.GetClonedTile<EquippedItemsTile>();
            leftCardPanel.Add(equippedItemsTile);
        }
        equippedItemsTile.Refresh();


        BasePlayer player = Program.RootScene.Player;

        // A new accumulator is made on each open, so totals never carry over from an earlier open.
        // It is reset for the player's level before the item buffs add into it.
        BuffProperties prop = new BuffProperties();
        prop.ResetAccumulators(player.Level, false);
        foreach (var item in player.Items)
        {
            // Empty item slots are null and are skipped.
            if (item != null)
                foreach (var buff in item.BuffList)
                    buff.ApplyValues(prop);
        }

        int digitsAfterComma = 2;
        // Health is the base health scaled to the player's level plus the items' bonus, rounded
        // and passed to ValueHelper with two digits after the comma.
        healthValue.Text = ValueHelper.GetValue((MathHelper.Round(UnitHelper.GetValueForLevel(player.BaseHealth, player.Level) + prop.MaximumHealth)), digitsAfterComma).ToString();
        // The part in brackets shows the reduction as a percentage, so a multiplier of 0.75 gives
        // (1 - 0.75) * 100 = "25 %".
        armorLabel.Text = ValueHelper.GetValue((MathHelper.Round(prop.Armor)), digitsAfterComma).ToString() + " (" + ((1 - prop.GetArmorMultiplier(player.Level)) * 100f).ToString("0.##") + " %)";
        magicResistanceLabel.Text = ValueHelper.GetValue((MathHelper.Round(prop.MagicResistance)), digitsAfterComma).ToString() + " (" + ((1 - prop.GetMagicResistanceMultiplier(player.Level)) * 100f).ToString("0.##") + " %)";
        movementSpeedLabel.Text = (prop.GetMovementSpeedMultiplier() * 100f).ToString("0.#") + " %";


        manaLabel.Text = ValueHelper.GetValue((MathHelper.Round(UnitHelper.GetValueForLevel(player.BaseEnergy, player.Level) + prop.MaximumEnergy)), digitsAfterComma).ToString();
        // Regeneration of 30 or more is rounded and shown with " / s". Smaller values keep one
        // decimal, so 12.34 shows as "12.3 / sec".
        if (prop.EnergyRegeneration >= 30)
            manaRegLabel.Text = ValueHelper.GetValue((MathHelper.Round(prop.EnergyRegeneration)), digitsAfterComma).ToString() + " / s";
        else
            manaRegLabel.Text = prop.EnergyRegeneration.ToString("0.#") + " / sec";
        cooldownReductionLabel.Text = ValueHelper.GetValue((MathHelper.Round(prop.CooldownReduction)), digitsAfterComma).ToString() + " (" + ((1 - prop.GetCooldownReductionMultiplier()) * 100f).ToString("0.##") + " %)";

        damageLabel.Text = "+" + prop.Damage.ToString("0.#") + " %";
        critChanceLabel.Text = prop.CriticalChance.ToString("0.#") + " %";
        critDamageLabel.Text = "+" + prop.CriticalDamage.ToString("0.#") + " %";
        // Unlike armor, magic resistance and cooldown, block and stun show the multiplier itself
        // as the percentage, not one minus it.
        blockLabel.Text = ValueHelper.GetValue((MathHelper.Round(prop.BlockChance)), digitsAfterComma).ToString() + " (" + ((prop.GetBlockChanceMultiplier()) * 100f).ToString("0.##") + " %)";
        stunChanceLabel.Text = ValueHelper.GetValue((MathHelper.Round(prop.StunChance)), digitsAfterComma).ToString() + " (" + (prop.GetStunChanceMultiplier() * 100f).ToString("0.##") + " %)";
        slowChanceLabel.Text = prop.SlowChance.ToString("0.#") + " %";

        weaponDamageLabel.Text = ValueHelper.GetValue((MathHelper.Round(prop.WeaponDamage)), digitsAfterComma).ToString();
        magicDamageLabel.Text = ValueHelper.GetValue((MathHelper.Round(prop.MagicDamage)), digitsAfterComma).ToString();
    }

    public override void AssignReferences()
    {
        base.AssignReferences();

        // These child names must match the loaded layout content, because Open writes into the
        // fields bound here.
        leftCardPanel = this.GetChild<Panel>("CardLeft");

        healthValue = this.GetChild<Label>("HealthAmount");
        armorLabel = this.GetChild<Label>("ArmorAmount");
        magicResistanceLabel = this.GetChild<Label>("MResAmount");
        blockLabel = this.GetChild<Label>("BlockAmount");
        movementSpeedLabel = this.GetChild<Label>("MovementSpeedAmount");

        manaLabel = this.GetChild<Label>("ManaAmount");
        manaRegLabel = this.GetChild<Label>("ManaRegenAmount");
        manacostReductionLabel = this.GetChild<Label>("ManaCostRedAmount");
        cooldownReductionLabel = this.GetChild<Label>("CooldownRedAmount");

        damageLabel = this.GetChild<Label>("DamageAmount");
        critChanceLabel = this.GetChild<Label>("CritChanceAmount");
        critDamageLabel = this.GetChild<Label>("CritDmgAmount");
        stunChanceLabel = this.GetChild<Label>("StunAmount");
        slowChanceLabel = this.GetChild<Label>("SlowAmount");

        weaponDamageLabel = this.GetChild<Label>("WeaponDamageAmount");
        magicDamageLabel = this.GetChild<Label>("MagicDamageAmount");
    }
}
