namespace Soulcraft.UI.Buttons
{
    using System;
    using System.Globalization;

    using Soulcraft.Engine;
    using Soulcraft.Equipment;

    using Delta.Scenes.BaseUI;
    using Delta.Rendering.Basics.Materials;
    using Delta.Rendering.Enums;
    using Delta.Scenes.UserInterfaces.Designs;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Xml;

    /// <summary>
    /// Describes a special button showing an equipment type
    /// </summary>
    public class EquipmentButton : Button
    {
        #region Properties

        /// <summary>
        /// Name of the xml property, this equipment type is saved under
        /// </summary>
        private const string EquipmentTypeProperty = "EquipmentType";

        /// <summary>
        /// The type of the equipment the button displays
        /// </summary>
        private EquipmentType equipmentType;

        /// <summary>
        /// Array of equipment materials, that are shown depending on the type
        /// </summary>
        private Material2DColored[] equipmentMaterials;

        #endregion

        /// <summary>
        /// Gets or sets the layer of the control
        /// </summary>
        public override Delta.Rendering.Enums.RenderLayer Layer
        {
            get
            {
                return base.Layer;
            }

            set
            {
                if (base.Layer != value)
                {
                    base.Layer = value;

                    for (int i = 0; i < this.equipmentMaterials.Length; i++)
                    {
                        if (this.equipmentMaterials[i] != null)
                        {
                            this.equipmentMaterials[i].DrawLayer = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the equipment the button displays
        /// </summary>
        public EquipmentType EquipmentType
        {
            get
            {
                return this.equipmentType;
            }

            set
            {
                if (this.equipmentType != value)
                {
                    // Only these four types keep their value; every other type, including Invalid,
                    // is stored as Helmet.
                    if (value == EquipmentType.Weapon || value == EquipmentType.Amulet || value == EquipmentType.Boots || value == EquipmentType.Armor)
                    {
                        this.equipmentType = value;
                    }
                    else
                    {
                        this.equipmentType = EquipmentType.Helmet;
                    }

                    TextControlDesign design = this.Design as TextControlDesign;
                    if (design != null)
                    {
                        // The enum value is used as the index into the five-entry material array,
                        // so each allowed type must map to 0 through 4.
                        design.Background = this.equipmentMaterials[(int)this.equipmentType];
                        design.Pressed = this.equipmentMaterials[(int)this.equipmentType];
                        design.Hover = this.equipmentMaterials[(int)this.equipmentType];
                        // The disabled look is a new copy of the same material darkened to 15%
                        // brightness, so it does not tint the shared materials.
                        design.DisabledBackground = new Material2DColored(this.equipmentMaterials[(int)this.equipmentType].Name) { BlendColor = new Color(0.15f, 0.15f, 0.15f, 1.0f), DrawLayer = this.Layer };
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new instance of the EquipmentButton
        /// </summary>
        public EquipmentButton()
        {
            Identifier = "EquipmentButton";

            // Starting at Invalid makes the Weapon assignment below differ from the current value,
            // so the design materials get set.
            this.equipmentType = EquipmentType.Invalid;

            this.LocalArea = new Rectangle(0, 0, 0.087890625f, 0.087890625f);

            this.equipmentMaterials = new Material2DColored[5];

            this.equipmentMaterials[0] = new Material2DColored("OverviewWeapon") { DrawLayer = this.Layer };
            this.equipmentMaterials[1] = new Material2DColored("OverviewMagic") { DrawLayer = this.Layer };
            this.equipmentMaterials[2] = new Material2DColored("OverviewLegs") { DrawLayer = this.Layer };
            this.equipmentMaterials[3] = new Material2DColored("OverviewArmor") { DrawLayer = this.Layer };
            this.equipmentMaterials[4] = new Material2DColored("OverviewGems") { DrawLayer = this.Layer };

            this.EquipmentType = EquipmentType.Weapon;
        }

        /// <summary>
        /// Preloads all resources needed in the button
        /// </summary>
        public override void Preload()
        {
            base.Preload();

            for (int i = 0; i < this.equipmentMaterials.Length; i++)
            {
                if (this.equipmentMaterials[i] != null)
                {
                    Preloader.PreloadMaterial(this.equipmentMaterials[i].Name);
                }
            }
        }

        /// <summary>
        /// Save to xml
        /// </summary>
        /// <param name="parentNode">Parent node</param>
        /// <param name="info">Xml info</param>
        /// <returns>Node of the element</returns>
        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                // Saved as an invariant-culture integer so layout files read the same under any
                // locale.
                node.AddAttribute(EquipmentTypeProperty, ((int)this.EquipmentType).ToString(CultureInfo.InvariantCulture.NumberFormat));
            }

            return node;
        }

        /// <summary>
        /// Load from xml
        /// </summary>
        /// <param name="node">Control node</param>
        /// <param name="info">Loading info</param>
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // The attribute is read only in Save mode, matching the write. A missing or
            // non-numeric value makes int.Parse throw.
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                this.EquipmentType = (EquipmentType)(int.Parse(node.GetAttribute(EquipmentTypeProperty, false), CultureInfo.InvariantCulture.NumberFormat));
            }
        }
    }
}
