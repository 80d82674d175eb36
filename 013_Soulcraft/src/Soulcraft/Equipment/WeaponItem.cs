/*
 * Represents a weapon. Construction with a level and race calls Setup, which runs the base item
 * setup, picks a random mesh and localized name for Angel players and adds a prefix or suffix
 * taken from the first buffs. SetupBuffs always puts a weapon damage buff first, and the base
 * price is 20 plus an optional random 0 to 2. MeshName drives both the lazily cached Model and
 * MaterialName, and it is carried through cloning, XML instance saves and full binary streams.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Entities.Units;
using Delta.Rendering.Models;
using Delta.Utilities.Helpers;
using Soulcraft.AttributeModifiers;
using Delta.Utilities.Xml;
using Delta.UserInterface.I18n;
using Soulcraft.Multiplayer;

namespace Soulcraft.Equipment
{
    public class WeaponItem : Item
    {
        #region Parameter - Mesh
        /// <summary>
        /// One attribute key shared by save and load, and it follows the property name if that is
        /// renamed.
        /// </summary>
        private const string MeshNameProperty = nameof(MeshName);
        /// <summary>
        /// Number of variants per weapon family; GetWeaponMeshNames lists one axe, mace and sword
        /// mesh for each.
        /// </summary>
        public static int WeaponMeshCount = 8;
        private Model model;
        #endregion

        #region Static fields
        // Gets a list of mesh names
        public static List<string> GetWeaponMeshNames()
        {
            List<string> meshNames = new List<string>();

            // Names come in groups of three per number: with 8 the list runs Axe01, Mace01,
            // Sword01, Axe02 up to Sword08, 24 entries.
            for (int i = 0; i < WeaponMeshCount; i++)
            {
                // Two-digit padding, so index 0 becomes "01"; counts above 99 give three digits.
                string number = (i + 1).ToString("00");
                meshNames.Add("Axe" + number);
                meshNames.Add("Mace" + number);
                meshNames.Add("Sword" + number);
            }

            return meshNames;
        }
        #endregion

        #region Properties
        public string MeshName { get; set; }

        // Returns the 3D-Mesh of this item
        public Model Model // get mesh of this item
        {
            get
            {
                // An empty MeshName means no model and a null result; once built, the model is
                // cached and is not rebuilt if MeshName later changes, for example through
                // SetMesh.
                if (model == null && MeshName != "")
                {
                    model = new Model(MeshName);
                }
                return model;
            }
        }

        // Type of weapon
        public WeaponKind Kind { get; set; }
        #endregion

        #region Constructor
        public WeaponItem() : this(true)
        {
        }
        public WeaponItem(bool setUsePriceRandomizer) : base(setUsePriceRandomizer)
        {
            // Starts empty so Model returns null until a mesh is assigned.
            MeshName = "";
            Type = EquipmentType.Weapon;
            slotGoldMultiplier = 1f;
        }

        // Creates a randomized weapon for the player
        public WeaponItem(bool setUsePriceRandomizer, int itemLevel, UnitRace playerType) : base(setUsePriceRandomizer)
        {
            MeshName = "";
            Type = EquipmentType.Weapon;
            // Set before Setup because mesh and name generation depend on the race.
            PlayerType = playerType;
            slotGoldMultiplier = 1f;
            Setup(itemLevel);
        }

        // Creates a randomized weapon for the player using the quality modifier
        public WeaponItem(bool setUsePriceRandomizer, int itemLevel, UnitRace playerType, float qualityModifier) : base(setUsePriceRandomizer)
        {
            MeshName = "";
            Type = EquipmentType.Weapon;
            PlayerType = playerType;
            slotGoldMultiplier = 1f;
            Setup(itemLevel, qualityModifier);
        }
        #endregion

        #region Setup
        public override void Setup(int level, float qualityMultiplier = 1.0f)
        {
            // Runs first because the naming below reads quality and BuffList, which this override
            // never fills itself; BuffList must hold at least one buff by then.
            base.Setup(level, qualityMultiplier);

            string itemName;
            // For races other than Angel both strings come back empty, leaving Name and
            // MaterialName empty.
            MeshName = GenerateWeaponMeshName(PlayerType, out itemName);
            Name = itemName;
            MaterialName = MeshName;

            // Add random prefix or suffix to weapon
            int r = RandomHelper.RandomInt(0, 2);

            // Add prefix
            if (r == 0)
            {
                // r picks prefix at 0 and suffix otherwise; if the first buff has no prefix, the
                // second buff's prefix is used, and with only one buff the name stays unchanged.
                if (BuffList[0].GetNamePrefix() == "")
                {
                    if (BuffList.Count > 1)
                    {
                        Name = BuffList[1].GetNamePrefix() + " " + Name;
                    }
                }
                else
                {
                    Name = BuffList[0].GetNamePrefix() + " " + Name;
                }
            }
            // Add suffix
            else
            {
                // Mirrors the prefix rules, falling back to the second buff only when one exists.
                if (BuffList[0].GetNameSuffix() == "")
                {
                    if (BuffList.Count > 1)
                    {
                        Name = Name + " " + BuffList[1].GetNameSuffix();
                    }
                }
                else
                {
                    Name = Name + " " + BuffList[0].GetNameSuffix();
                }
            }
        }

        // Sets up the weapon buffs
        public override void SetupBuffs(int buffCount)
        {
            // Always added first and counted against buffCount: buffCount 3 gives this buff plus
            // base.SetupBuffs(2).
            BaseBuff weaponDamageBuff = new WeaponDamageBuff();
            // Uses the current Level, so Level must be set before SetupBuffs runs.
            weaponDamageBuff.SetLevel(Level);
            BuffList.Add(weaponDamageBuff);

            //call base to set up some more buffs
            base.SetupBuffs(buffCount - 1);
        }

        // Gets the ingame price of this item
        protected override long GetItemBasePrice(bool addRandomizer)
        {
            long basePrice = 20;

            if (addRandomizer)
            {
                int randomPrice = 2;
                // The result is 20 without the randomizer and 20, 21 or 22 with it.
                basePrice += RandomHelper.RandomInt(0, randomPrice + 1);
            }

            return basePrice;
        }

        // Sets the mesh of the weapon
        public void SetMesh(WeaponKind weaponKind, int weaponId)
        {
            // Example: an Angel or Demon with Hammer and id 3 gets "Mace03"; any other race leaves
            // meshName empty, so MeshName and MaterialName are cleared.
            string meshName = "";

            // Angel weapon
            if (PlayerType is UnitRace.Angel)
            {
                switch (weaponKind)
                {
                    case WeaponKind.Axe:
                        meshName = "Axe";
                        break;

                    case WeaponKind.Hammer:
                        meshName = "Mace";
                        break;

                    case WeaponKind.Sword:
                        meshName = "Sword";
                        break;
                }
            }

            // Demon weapon
            else if (PlayerType is UnitRace.Demon)
            {
                switch (weaponKind)
                {
                    case WeaponKind.Axe:
                        meshName = "Axe";
                        break;

                    case WeaponKind.Hammer:
                        meshName = "Mace";
                        break;

                    case WeaponKind.Sword:
                        meshName = "Sword";
                        break;
                }
            }

            // Human weapon
            else if (PlayerType is UnitRace.Human)
            {
            }

            // No number is appended to an empty name, so unsupported races clear MeshName rather
            // than getting a bare number.
            if (meshName != "")
            {
                meshName = meshName + weaponId.ToString("00");
            }

            // Kind is not updated here, and an already cached Model is kept.
            MeshName = meshName;
            MaterialName = MeshName;
        }

        // Generate the weapon mesh name
        private string GenerateWeaponMeshName(UnitRace playerType, out string itemName)
        {
            string meshName = "";
            itemName = "";
            int potentialCount = 6;

            // Calculate first potential
            int firstPotential = (((int)this.quality) - 1) * 2;

            // Calculate potential
            int potential = RandomHelper.RandomInt(firstPotential, firstPotential + potentialCount + 1) + 1;
            // Example: a quality value of 2 gives a start of 2, a draw of 3 to 9 and, after
            // clamping, 3 to 8; a value of 1 gives 1 to 7.
            potential = MathHelper.Clamp(potential, 1, 8);

            //which weapon?
            int numVariants = 6;
            // The variant from 1 to 6 selects the localization key, for example item_sword_var4.
            int randomVariant = RandomHelper.RandomInt(1, numVariants + 1);

            // Angel weapon
            if (playerType is UnitRace.Angel)
            {
                // Each case sets the mesh family, localized name and Kind together; the Demon and
                // Human branches set none of them, leaving Kind as it was.
                switch (RandomHelper.RandomInt(3))
                {
                    case 0:
                        meshName = "Axe";
                        itemName = Localization.Get("item_axe_var" + randomVariant);
                        Kind = WeaponKind.Axe;
                        break;

                    case 1:
                        meshName = "Mace";
                        itemName = Localization.Get("item_hammer_var" + randomVariant);
                        Kind = WeaponKind.Hammer;
                        break;

                    case 2:
                        meshName = "Sword";
                        itemName = Localization.Get("item_sword_var" + randomVariant);
                        Kind = WeaponKind.Sword;
                        break;
                }
            }

            // Demon weapon
            else if (playerType is UnitRace.Demon)
            {
            }

            // Human weapon
            else if (playerType is UnitRace.Human)
            {
            }

            // Add potential to mesh if found
            if (meshName != "")
            {
                // Sword with potential 5 becomes "Sword05", matching the names from
                // GetWeaponMeshNames while potential stays within 1 to WeaponMeshCount.
                meshName = meshName + potential.ToString("00");
            }

            // Return
            return meshName;
        }

        // Clones this equipment
        public override BaseItem Clone()
        {
            WeaponItem weaponItem = base.Clone() as WeaponItem;
            // The cached model field is not copied, so the clone loads its own Model on first
            // access.
            weaponItem.MeshName = MeshName;
            return weaponItem;
        }
        #endregion

        #region Save/Load

        // Save item to xml
        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            // Save member data
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                // Only instance saves carry the mesh; other modes store only what the base writes.
                node.AddAttribute(MeshNameProperty, MeshName);
            }

            // Return with node
            return node;
        }

        // Load item from xml
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Load node
            base.LoadFromXml(node, info);

            // Load member data
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                // Read only in the mode it is written in, keeping the load symmetric with
                // SaveToXml.
                MeshName = node.GetAttribute(MeshNameProperty, false);
            }
        }

        // Writes the data of the item to the stream.
        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            if (mode == ReadWriteMode.Full)
            {
                // Written after the base data and only in Full mode; ReadFromStream must read in
                // the same order and mode, or later fields misalign.
                writer.Write(MeshName);
            }
        }

        // Reads the data of the item from the stream.
        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            if (mode == ReadWriteMode.Full)
            {
                // Matches WriteToStream: base fields first, then this string, and only in Full
                // mode.
                MeshName = reader.ReadString();
            }
        }
        #endregion
    }
}
