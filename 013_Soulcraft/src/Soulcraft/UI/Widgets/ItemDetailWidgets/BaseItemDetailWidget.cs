/*
 * Shows a popup describing one equipment item across three pages, which the arrow buttons step
 * through. Page 0 lists every buff of the item. Page 1 compares the item's merged buffs with those
 * of a second item, side by side, with colored values. Page 2 shows either the item's skill stats
 * or its first buff's name and description, below a copy of whichever header fits. SetItem
 * rebuilds all three pages: it removes rows added earlier, resets the per-page row counters, and
 * calls the row helpers, each of which moves its page's counter down one row. The page switching
 * refreshes the arrows, the subclass buttons and the page 2 header.
 */
using System;
using System.Collections.Generic;
using Delta;
using Delta.InputSystem;
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.AttributeModifiers;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.I18n;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Labels;
using Soulcraft.UI.Widgets.ShopItemWidgets;
using Label = Soulcraft.UI.Labels.Label;
using Button = Soulcraft.UI.Buttons.Button;

namespace Soulcraft.UI.Widgets.ItemDetailWidgets
{
    /// <summary>
    /// Abstract popup base: subclasses supply their own buttons, which are shown only on page 0,
    /// and may extend SetItem. The class type also picks the right column caption on the comparison
    /// page.
    /// </summary>
    public abstract class BaseItemDetailWidget : BaseWidget
    {
        #region Events

        /// <summary>
        /// Raised after the popup has hidden itself. If no handler is attached, the close command
        /// is marked handled instead.
        /// </summary>
        public event ControlInputEvent CloseClicked;
        /// <summary>
        /// Raised after the page has already moved back. If nobody subscribes, the command is
        /// marked handled here.
        /// </summary>
        public event ControlInputEvent ClickedLeft;
        public event ControlInputEvent ClickedRight;

        #endregion

        #region Layer

        /// <summary>
        /// Re-layers the fixed children relative to the popup: buttons, backgrounds and item slots
        /// go one layer up, and the header labels go two layers up so their text draws over the
        /// slots. Nothing happens when the value is unchanged.
        /// </summary>
        public override RenderLayer Layer {
            get { 
                return base.Layer;
            }
            set { 
                if (base.Layer != value)
                {
                    base.Layer = value;
                    closeButton.Layer = value + 1;
                    leftButton.Layer = value + 1;
                    rightButton.Layer = value + 1;
                    titleLabel.Layer = value + 1;
                    singleItemBackground.Layer = value + 1;
                    singleItemBackgroundThirdPage.Layer = value + 1;
                    multiItemBackground.Layer = value + 1;
                    multiItemBackgroundThirdPage.Layer = value + 1;
                    singleItemWidget.Layer = value + 1;
                    singleItemWidgetThirdPage.Layer = value + 1;
                    leftItemWidget.Layer = value + 1;
                    leftItemWidgetThirdPage.Layer = value + 1;
                    rightItemWidget.Layer = value + 1;
                    rightItemWidgetThirdPage.Layer = value + 1;
                    singleItemLabel.Layer = value + 2;
                    singleItemLabelThirdPage.Layer = value + 2;
                    leftItemLabel.Layer = value + 2;
                    leftItemLabelThirdPage.Layer = value + 2;
                    rightItemLabel.Layer = value + 2;
                    rightItemLabelThirdPage.Layer = value + 2;
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Reads the right comparison slot when that widget exists. SetItem puts the same item
        /// there as in the single slot. The value is null before any SetItem or when the slot's
        /// content is not an Item.
        /// </summary>
        public Item Equipment {
            get {
                if (rightItemWidget != null)
                    return rightItemWidget.Item as Item;
                return singleItemWidget.Item as Item; 
            }
        }
        #endregion

        #region Attributes

        /// <summary>
        /// Font size used for every body row. The same size is used to build the measuring font, so
        /// wrapped text fits the labels it lands in.
        /// </summary>
        protected const int TextFontSize = 22;
        private CloseButton closeButton;
        protected LeftButton leftButton;
        protected RightButton rightButton;
        protected Label titleLabel;
        /// <summary>
        /// Exactly one page is shown at a time: index 0 is the item summary, 1 the comparison, 2
        /// the details.
        /// </summary>
        protected Panel[] pages;
        /// <summary>
        /// Next free row per page, counted in rows of 0.022460938 height. Each Add helper places
        /// its content at this row and then increments it.
        /// </summary>
        protected int[] lines;
        /// <summary>
        /// Title per page. Entry 1 is a fixed language key; entries 0 and 2 get the item name in
        /// SetItem.
        /// </summary>
        protected string[] titles;
        /// <summary>
        /// Index into pages of the page currently shown; changed only through SetPage.
        /// </summary>
        protected int currentPage;
        /// <summary>
        /// Each header element has a "ThirdPage" twin, because page 2 carries its own copy of both
        /// the single header and the comparison header.
        /// </summary>
        protected Label singleItemBackground;
        protected Label singleItemBackgroundThirdPage;
        protected Label multiItemBackground;
        protected Label multiItemBackgroundThirdPage;
        protected ShopItemWidget singleItemWidget;
        protected ShopItemWidget singleItemWidgetThirdPage;
        protected ShopItemWidget leftItemWidget;
        protected ShopItemWidget leftItemWidgetThirdPage;
        protected ShopItemWidget rightItemWidget;
        protected ShopItemWidget rightItemWidgetThirdPage;
        protected Label singleItemLabel;
        protected Label singleItemLabelThirdPage;
        protected Label leftItemLabel;
        protected Label leftItemLabelThirdPage;
        protected Label rightItemLabel;
        protected Label rightItemLabelThirdPage;
        /// <summary>
        /// Used only to measure word widths when wrapping descriptions, not to draw anything.
        /// </summary>
        private Font helperFont;
        /// <summary>
        /// Player passed to the last successful SetItem. It supplies the potion count shown here
        /// and is kept for subclasses.
        /// </summary>
        protected BasePlayer currentPlayer;
        #endregion

        #region Constructor

        /// <summary>
        /// Builds the fixed layout: the title and close button, three overlapping pages with
        /// identical areas, the arrows, and the header elements for each page. Page 0 starts
        /// visible and the other pages start hidden.
        /// </summary>
        public BaseItemDetailWidget()
        {
            Identifier = "BaseItemDetailWidget";
            LocalArea = new Rectangle(0f, 0f, 0.46289062f, 0.41992188f);
            Design.Background = new Material2DColored("PopupSmall"){ DrawLayer = this.Layer};

            titleLabel = new Label(){
                Position = new Point(0f, 0f),
                Size = new Size(0.46289062f, 0.078125f),
                FontSize = 26,
                FontColor = Color.Black,
                Layer = this.Layer + 1,
                Text = ""
            };
            Add(titleLabel);
            closeButton = new CloseButton(){
                Position = new Point(0.3955078f, 0.0107421875f),
                Layer = this.Layer + 1
            };
            closeButton.Clicked += OnCloseButtonClicked;
            Add(closeButton);

            // lines and titles are sized from pages, so all three arrays stay index-aligned.
            pages = new Panel[3];
            lines = new int[pages.Length];
            titles = new string[pages.Length];
            for (int i = 0; i < pages.Length; i++) {
                pages[i] = new Panel(){
                    Design = new UIElementDesign(){
                        Background = null,
                        DisabledBackground = null,
                        Hover = null
                    },
                    LocalArea = new Rectangle(
                        0.0625f,
                        0.06f,
                        0.33789062f,
                        0.19921875f
                    )
                };
                // Only page 0 is visible at the start, which matches currentPage = 0 below.
                if(i != 0){
                    pages[i].State = ControlState.Invisible;
                }
                Add(pages[i]);
                lines[i] = 0;
                titles[i] = "";
            }
            currentPage = 0;
            // Page 1's title is a language key and stays fixed; SetItem never overwrites it.
            titles[1] = "menu_item_compare";

            leftButton = new LeftButton(){
                Position = new Point(0.015f, 0.1f),
                Layer = this.Layer + 1
            };
            leftButton.Clicked += OnLeftButtonClicked;
            Add(leftButton);
            rightButton = new RightButton(){
                Position = new Point(0.4f, 0.1f),
                Layer = this.Layer + 1
            };
            rightButton.Clicked += OnRightButtonClicked;
            Add(rightButton);

            // Page 0 gets the short single-item header, page 1 the taller comparison header, and
            // page 2 both, with one of them hidden by UpdateThirdPageItemVisibility.
            singleItemBackground = new Label(){
                BackgroundName = "PopupAreaSmall",
                Size = new Size(0.33789062f, 0.10058594f),
                Layer = this.Layer + 1
            };
            pages[0].Add(singleItemBackground);
            singleItemBackgroundThirdPage = new Label(){
                BackgroundName = "PopupAreaSmall",
                Size = new Size(0.33789062f, 0.10058594f),
                Layer = this.Layer + 1
            };
            pages[2].Add(singleItemBackgroundThirdPage);

            multiItemBackground = new Label(){
                BackgroundName = "PopupAreaBig",
                Size = new Size(0.33789062f, 0.12207031f),
                Layer = this.Layer + 1
            };
            pages[1].Add(multiItemBackground);
            multiItemBackgroundThirdPage = new Label(){
                BackgroundName = "PopupAreaBig",
                Size = new Size(0.33789062f, 0.12207031f),
                Layer = this.Layer + 1
            };
            pages[2].Add(multiItemBackgroundThirdPage);

            // The single slot sits at the left of the short header. The left and right slots sit
            // at two horizontal offsets inside the taller header.
            singleItemWidget = new ItemWidget(){
                Position = new Point(0.01171875f, 0.01171875f),
                Size = new Size(0.078125f, 0.078125f),
                Layer = this.Layer + 1
            };
            pages[0].Add(singleItemWidget);
            singleItemWidgetThirdPage = new ItemWidget(){
                Position = new Point(0.01171875f, 0.01171875f),
                Size = new Size(0.078125f, 0.078125f),
                Layer = this.Layer + 1
            };
            pages[2].Add(singleItemWidgetThirdPage);

            leftItemWidget = new ItemWidget(){
                Position = new Point(0.044921875f, 0.01171875f),
                Size = new Size(0.078125f, 0.078125f),
                Layer = this.Layer + 1
            };
            pages[1].Add(leftItemWidget);
            leftItemWidgetThirdPage = new ItemWidget(){
                Position = new Point(0.044921875f, 0.01171875f),
                Size = new Size(0.078125f, 0.078125f),
                Layer = this.Layer + 1
            };
            pages[2].Add(leftItemWidgetThirdPage);

            rightItemWidget = new ItemWidget(){
                Position = new Point(0.21484375f, 0.01171875f),
                Size = new Size(0.078125f, 0.078125f),
                Layer = this.Layer + 1
            };
            pages[1].Add(rightItemWidget);
            rightItemWidgetThirdPage = new ItemWidget(){
                Position = new Point(0.21484375f, 0.01171875f),
                Size = new Size(0.078125f, 0.078125f),
                Layer = this.Layer + 1
            };
            pages[2].Add(rightItemWidgetThirdPage);

            singleItemLabel = new Label(){
                TextAlignment = TextAlignmentType.Center,
                Position = new Point(0.1015625f, 0.01953125f),
                Size = new Size(0.22460938f, 0.078125f),
                Layer = this.Layer + 2,
                FontColor = Color.Black,
                FontSize = TextFontSize
            };
            pages[0].Add(singleItemLabel);
            singleItemLabelThirdPage = new Label(){
                TextAlignment = TextAlignmentType.Center,
                Position = new Point(0.1015625f, 0.01953125f),
                Size = new Size(0.22460938f, 0.078125f),
                Layer = this.Layer + 2,
                FontColor = Color.Black,
                FontSize = TextFontSize
            };
            pages[2].Add(singleItemLabelThirdPage);

            // The left and right captions split the page width into two halves of 0.16894531 each,
            // placed under the two item slots.
            leftItemLabel = new Label(){
                Position = new Point(0f, 0.08984375f),
                Size = new Size(0.16894531f, 0.032226562f),
                Layer = this.Layer + 2,
                FontColor = Color.Black,
                FontSize = TextFontSize
            };
            pages[1].Add(leftItemLabel);
            leftItemLabelThirdPage = new Label(){
                Position = new Point(0f, 0.08984375f),
                Size = new Size(0.16894531f, 0.032226562f),
                Layer = this.Layer + 2,
                FontColor = Color.Black,
                FontSize = TextFontSize
            };
            pages[2].Add(leftItemLabelThirdPage);

            rightItemLabel = new Label(){
                Position = new Point(0.16894531f, 0.08984375f),
                Size = new Size(0.16894531f, 0.032226562f),
                Layer = this.Layer + 2,
                FontColor = Color.Black,
                FontSize = TextFontSize
            };
            pages[1].Add(rightItemLabel);
            rightItemLabelThirdPage = new Label(){
                Position = new Point(0.16894531f, 0.08984375f),
                Size = new Size(0.16894531f, 0.032226562f),
                Layer = this.Layer + 2,
                FontColor = Color.Black,
                FontSize = TextFontSize
            };
            pages[2].Add(rightItemLabelThirdPage);

            // Starting row is the header height divided by the row height, rounded up. Here
            // 0.12207031 / 0.022460938 ≈ 5.43, so rows start at 6. SetItem recomputes this per
            // page.
            lines[0] = (int)Math.Ceiling(multiItemBackground.Size.Height / 0.022460938f);
            // Measuring font at the scaled size matching TextFontSize labels, so the wrap widths
            // match what is drawn.
            helperFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(TextFontSize), RenderLayer.UI);
            // Sets the initial arrow states before any item is set. Equipment is still null here,
            // so only the page checks apply.
            UpdateButtonNavigationsStates();
            UpdateButtonStates();
        }
        #endregion

        /// <summary>
        /// Preloads the popup and its directly created title and buttons.
        /// </summary>
        public override void Preload()
        {
            base.Preload();
            titleLabel.Preload();
            closeButton.Preload();
            leftButton.Preload();
            rightButton.Preload();
        }
        /// <summary>
        /// Shows an item with nothing to compare. Page 1 then stays empty and the arrows skip it.
        /// </summary>
        public void SetItem(Item item, BasePlayer player)
        {
            SetItem(item, null, player);
        }

        /// <summary>
        /// Fills every page for item, comparing against compareItem when it is given. Call it again
        /// to replace the content; earlier rows are cleared first.
        /// </summary>
        public virtual void SetItem(Item item, Item compareItem, BasePlayer player )
        {
            // Both guards return before anything changes, so a null item or player leaves the
            // previous content on screen.
            if(item == null){
                Log.Warning("item == null! Check caller?");
                return;
            }
            if(player == null){
                Log.Warning("player == null! Check caller?");
                return;
            }

            currentPlayer = player;
            singleItemWidget.Item = item;
            singleItemWidgetThirdPage.Item = item;
            // The item being shown sits in the right slot and the compare item in the left slot.
            // The right caption names the item's source and the left caption says it is equipped.
            rightItemWidget.Item = item;
            rightItemWidgetThirdPage.Item = item;
            leftItemWidget.Item = compareItem;
            leftItemWidgetThirdPage.Item = compareItem;
            titles[0] = item.Name;
            titles[2] = item.Name;
            // Page 1 keeps its own fixed title, so the name is written only while page 0 or 2 is
            // shown.
            if(currentPage != 1)
            {
                titleLabel.Text = item.Name;
            }

            // Removes rows from the previous call but keeps the header elements, then restarts
            // each counter below its header.
            ClearPage(0);
            ClearPage(1);
            ClearPage(2);
            // Short header: 0.10058594 / 0.022460938 ≈ 4.48 gives row 5. Taller header: ≈ 5.43
            // gives row 6.
            lines[0] = (int)Math.Ceiling(singleItemBackground.Size.Height / 0.022460938f);
            lines[1] = (int)Math.Ceiling(multiItemBackground.Size.Height / 0.022460938f);
            // Page 2 starts below whichever of its two headers will be shown, which depends on
            // whether a compare item is present.
            lines[2] = compareItem == null ? lines[0] : lines[1];

            // Slot-name key for the header. Types not listed, such as Potion, keep the empty
            // string.
            string label = "";
            switch(item.Type){
                case EquipmentType.Weapon: label = "menu_slot_weapon"; break;
                case EquipmentType.Amulet: label = "menu_slot_amulet"; break;
                case EquipmentType.Boots: label = "menu_slot_boots"; break;
                case EquipmentType.Armor: label = "menu_slot_armor"; break;
                case EquipmentType.Glove: label = "menu_slot_gloves"; break;
                case EquipmentType.SecondaryGem: label = "menu_slot_gem"; break;
                case EquipmentType.Shinguards: label = "menu_slot_shins"; break;
                case EquipmentType.Helmet: label = "menu_slot_helmet"; break;
            }

            // Items with a skill show the skill's stats on page 2. Other items show their first
            // buff there instead.
            if(item.AssociatedSkill != null)
            {
                // Level difference against the compare item. Levels 5 vs 3 give " (+2)", 3 vs 5
                // give " (-2)", and equal levels give " (+0)". Without a compare item no suffix is
                // added.
                int diff = (leftItemWidget.Item is Item) ? item.Level - (leftItemWidget.Item as Item).Level : 0;
                singleItemLabel.Text =  Language.Get(item.AssociatedSkill.Name) + "\n" +
                    Language.Get(label) + "\n" +
                    Language.Get("menu_level") + " " + item.Level +
                    ((leftItemWidget.Item is Item) ? " (" + (diff<0?"":"+") + diff + ")" : "");
                singleItemLabelThirdPage.Text = singleItemLabel.Text;

                string leftDamageString = "";
                string leftCooldownString = "";
                string leftManaString = "";
                // The compare values stay empty when there is no compare item or it has no skill.
                // On page 2, empty text creates no label, so only the item's values show.
                if (compareItem != null && compareItem.AssociatedSkill != null)
                {
                    leftDamageString = compareItem.AssociatedSkill.Damage.ToString("0");
                    leftCooldownString = compareItem.AssociatedSkill.Cooldown.ToString("0.0") + " s";
                    leftManaString = compareItem.AssociatedSkill.EnergyCost.ToString("0");
                }

				// One row per stat: the compare value is centered and this item's value is
				// right-aligned. Damage and energy cost are rounded to whole numbers; cooldown
				// gets one decimal and a seconds unit.
				AddBuffDescription(2, Language.Get("buff_damage"), leftDamageString, Color.Black, item.AssociatedSkill.Damage.ToString("0"), Color.Black);
                AddBuffDescription(2, Language.Get("menu_cooldown"), leftCooldownString, Color.Black, item.AssociatedSkill.Cooldown.ToString("0.0") + " s", Color.Black);
                AddBuffDescription(2, Language.Get("menu_manacost"), leftManaString, Color.Black, item.AssociatedSkill.EnergyCost.ToString("0"), Color.Black);

                AddSeparator(2);

                AddDescription(2, Language.Get(item.AssociatedSkill.Description), TextAlignmentType.Left);
            }
            else
            {
                // Potions show the player's current count against the maximum, for example "2/"
                // plus BasePlayer.MaxPotionCount. Only the page 0 label is set in this case.
                if(item.Type == EquipmentType.Potion){
                    singleItemLabel.Text = Language.Get("menu_potioncount") + " " + player.Potions + "/" + BasePlayer.MaxPotionCount;
                } else {
                    int diff = (leftItemWidget.Item is Item) ? item.Level - (leftItemWidget.Item as Item).Level : 0;
                    singleItemLabel.Text = Language.Get("menu_buff_item") + "\n" +
                        Language.Get(label) + "\n" +
                        Language.Get("menu_level") + " " + item.Level +
                        ((leftItemWidget.Item is Item) ? " (" + (diff<0?"":"+") + diff + ")" : "");
                    singleItemLabelThirdPage.Text = singleItemLabel.Text;
                }
                // Only the first buff gets a name and description on page 2. The full list appears
                // on page 0.
                if(item.BuffList.Count > 0){
                    BaseAttributeBuff buff = item.BuffList[0];
                    AddDescription(2, Language.Get(buff.Name), TextAlignmentType.Left);
    
                    AddSeparator(2);

                    AddDescription(2, Language.Get(buff.Description), TextAlignmentType.Left);
                    
                    AddSeparator(2);
                }
            }

            // Lists every buff as given, one row each. Buffs of the same type are not merged here,
            // unlike on page 1.
            foreach (BaseAttributeBuff buff in item.BuffList)
            {
				AddBuffDescription(0, Language.Get(buff.ShortName), "", Color.Black, buff.GetDisplayValue(), Color.Black);
            }
            if(compareItem != null)
            {
                leftItemLabel.Text = Language.Get("menu_quipped");
                leftItemLabelThirdPage.Text = leftItemLabel.Text;
                // Caption chosen by exact runtime type: the shop text for BuyItemDetailWidget, the
                // upgrade text for ForgeItemDetailWidget, and the backpack text for any other
                // type.
                rightItemLabel.Text = GetType().Equals(typeof(BuyItemDetailWidget)) ? Language.Get("menu_shop") : GetType().Equals(typeof(ForgeItemDetailWidget)) ? Language.Get("menu_item_upgraded") : Language.Get("menu_backpack");
                rightItemLabelThirdPage.Text = rightItemLabel.Text;
                // Merging first gives each list at most one entry per buff type, so each item buff
                // can match at most one compare entry.
                List<BuffData> itemBuffs = CompactBuffs(item.BuffList);
                List<BuffData> compareBuffs = CompactBuffs (compareItem.BuffList);

                foreach (BuffData buff in itemBuffs)
                {
                    bool found = false;
                    for (int i = 0; i < compareBuffs.Count; i++) {
                        // Buff types are matched by runtime type, not by name. A matched entry is
                        // removed from compareBuffs, so whatever is left afterwards exists only on the
                        // compare item.
                        if(compareBuffs[i].RealBuff.GetType().Equals(buff.RealBuff.GetType()))
                        {
                            BuffData other = compareBuffs[i];
                            // Both values are colored by which modifier is larger. For example,
                            // item 10 vs equipped 5 makes the equipped value red and the item
                            // value green. Equal modifiers leave both black.
                            AddBuffDescription(1, Language.Get(buff.RealBuff.ShortName), other.RealBuff.GetDisplayValue(other.Modifier), (buff.Modifier == other.Modifier) ? Color.Black : (buff.Modifier > other.Modifier) ? Color.FromIntRGB(196, 0, 0) : Color.FromIntRGB(0, 128, 0), buff.RealBuff.GetDisplayValue(buff.Modifier), (buff.Modifier == other.Modifier) ? Color.Black : (buff.Modifier < other.Modifier) ? Color.FromIntRGB(196, 0, 0) : Color.FromIntRGB(0, 128, 0));
                            compareBuffs.RemoveAt(i);
                            found = true;
                        }
                    }
                    // A buff found only on the item gets "-" in the equipped column and a green
                    // item value.
                    if(!found)
                    {
						AddBuffDescription(1, Language.Get(buff.RealBuff.ShortName), "", Color.Black, buff.RealBuff.GetDisplayValue(buff.Modifier), Color.FromIntRGB(0, 128, 0));
                    }
                }
                // Compare entries left unmatched exist only on the equipped item. Their value
                // shows green in the left column and "-" on the right.
                foreach (BuffData other in compareBuffs)
                {
					AddBuffDescription(1, Language.Get(other.RealBuff.ShortName), other.RealBuff.GetDisplayValue(other.Modifier), Color.FromIntRGB(0, 128, 0), "", Color.Black);
                }
            }

            // Arrow states depend on the new item (potions lock them), and the page 2 header must
            // match the new compare item.
            UpdateButtonNavigationsStates();
            UpdateButtonStates();
            UpdateThirdPageItemVisibility();
        }

        /// <summary>
        /// Removes every child of the page except the shared header elements, which holds the rows
        /// added by the Add helpers. Removal happens after the loop, so the children collection is
        /// not changed while it is being enumerated.
        /// </summary>
        protected void ClearPage(int pageIndex)
        {
            List<BaseUIElement> toBeKeeped = new List<BaseUIElement>();
            toBeKeeped.Add(singleItemWidget);
            toBeKeeped.Add(singleItemWidgetThirdPage);
            toBeKeeped.Add(leftItemWidget);
            toBeKeeped.Add(leftItemWidgetThirdPage);
            toBeKeeped.Add(rightItemWidget);
            toBeKeeped.Add(rightItemWidgetThirdPage);
            toBeKeeped.Add(singleItemBackground);
            toBeKeeped.Add(singleItemBackgroundThirdPage);
            toBeKeeped.Add(multiItemBackground);
            toBeKeeped.Add(multiItemBackgroundThirdPage);
            toBeKeeped.Add(singleItemLabel);
            toBeKeeped.Add(singleItemLabelThirdPage);
            toBeKeeped.Add(leftItemLabel);
            toBeKeeped.Add(leftItemLabelThirdPage);
            toBeKeeped.Add(rightItemLabel);
            toBeKeeped.Add(rightItemLabelThirdPage);
            List<BaseUIElement> toBeDeleted = new List<BaseUIElement>();
            foreach(BaseUIElement element in pages[pageIndex].Children){
                if(!toBeKeeped.Contains(element)){
                    toBeDeleted.Add(element);
                }
            }
            foreach(BaseUIElement element in toBeDeleted){
                pages[pageIndex].Children.Remove(element);
            }
        }
        /// <summary>
        /// Merges buffs by runtime type into BuffData entries, keeping the first occurrence's
        /// order. For example, two buffs of one type with modifiers 3 and 4 yield a single entry.
        /// An empty list yields an empty result.
        /// </summary>
        protected List<BuffData> CompactBuffs(IList<BaseAttributeBuff> buffList)
        {
            List<BuffData> buffs = new List<BuffData>();
            foreach (BaseAttributeBuff buff in buffList)
            {
                BuffData data = new BuffData(buff, buff.Modifier); 
                bool found = false;
                for (int i = 0; i < buffs.Count; i++)
                {
                    BuffData otherData = buffs[i];
                    // A later buff of a type already present is not appended. Its modifier is
                    // added onto otherData instead.
                    if(otherData.RealBuff.GetType().Equals(data.RealBuff.GetType())){
                        otherData.Modifier += data.Modifier;
                        found = true;
                    }
                }
                if(!found)
                {
                    buffs.Add(data);
                }
            }
            return buffs;
        }
        /// <summary>
        /// Adds one row of up to three labels, each spanning the full page width and told apart
        /// only by alignment: name on the left, leftText centered, rightText on the right. All
        /// three share the row at lines[pageId] * 0.022460938; row 6 sits at y ≈ 0.1348.
        /// </summary>
        protected void AddBuffDescription(int pageId, string buffName, string leftText, Color leftColor, string rightText, Color rightColor)
        {
            float height = 0.022460938f;
            // An empty string creates no label for that column, so a caller can fill only the
            // columns it needs.
            if(!buffName.Equals("")){
                Label label = new Label(){
                    Position = new Point(0f, lines[pageId] * height),
                    Size = new Size(pages[pageId].LocalArea.Width, height),
                    FontSize = TextFontSize,
                    FontColor = Color.Black,
                    Layer = this.Layer + 1,
                    Text = buffName,
                    TextAlignment = TextAlignmentType.Left
                };
                pages[pageId].Add(label);
            }
            // On the comparison page an empty value becomes "-", so both columns always show
            // something.
            if(pageId == 1 && leftText.Equals(""))
            {
                leftText = "-";
            }
            if(!leftText.Equals(""))
            {
                Label label = new Label(){
                    Position = new Point(0f, lines[pageId] * height),
                    Size = new Size(pages[pageId].LocalArea.Width, height),
                    FontSize = TextFontSize,
                    FontColor = leftColor,
                    Layer = this.Layer + 1,
                    Text = leftText,
                    TextAlignment = TextAlignmentType.Center
                };
                pages[pageId].Add(label);
            }
            if(pageId == 1 && rightText.Equals(""))
            {
                rightText = "-";
            }
            if(!rightText.Equals(""))
            {
                Label valLabel = new Label(){
                    Position = new Point(0f, lines[pageId] * height),
                    Size = new Size(pages[pageId].LocalArea.Width, height),
                    FontSize = TextFontSize,
                    FontColor = rightColor,
                    Layer = this.Layer + 1,
                    Text = rightText,
                    TextAlignment = TextAlignmentType.Right
                };
                pages[pageId].Add(valLabel);
            }

            // The row counter moves on even when all three texts were empty, which leaves a blank
            // row.
            lines[pageId]++;
        }
        /// <summary>
        /// Centered version of the wrapping description writer.
        /// </summary>
        protected void AddDescription(int pageId, string description)
        {
            AddDescription(pageId, description, TextAlignmentType.Center);
        }
        /// <summary>
        /// Word-wraps description in uppercase to the page width and adds one label per wrapped
        /// line, advancing the page's row counter once per line.
        /// </summary>
        protected void AddDescription(int pageId, string description, TextAlignmentType textAlignment)
        {
            // Splits on single spaces, so double spaces produce empty words. An empty description
            // yields one empty word, which still takes one blank row.
            string[] words = description.ToUpper().Split(' ');
            string line = "";
            float wRem = 0f;
            // This local list of wrapped lines hides the row-counter field of the same name, which
            // is why the field is reached through this.lines below.
            List<string> lines = new List<string>();
            for (int i = 0; i < words.Length; i++)
            {
                string word = words[i];
                if(i != 0)
                    word = " " + word;
                float wWord = helperFont.TextWidth(word);
                wRem += wWord;
                // wRem holds the width of the current line including this word's leading space.
                // Once the line would be wider than the page, the finished line is stored and this
                // word starts the next one.
                if(wRem > pages[pageId].LocalArea.Width)
                {
                    lines.Add(line);
                    // The leading space is dropped and the width remeasured, so a wrapped line
                    // neither starts with a space nor counts its width.
                    if(word.StartsWith(" "))
                    {
                        word = words[i];
                        wWord = helperFont.TextWidth(word);
                    }
                    wRem = wWord;
                    line = word;
                }
                else
                {
                    line += word;
                }
            }
            // A line can still start with a space when the first split word was empty, for example
            // if the description begins with a space.
            if(line.StartsWith(" "))
            {
                line = line.Remove(0, 1);
            }
            lines.Add(line);

            float height = 0.022460938f;
            for (int i = 0; i < lines.Count; i++) {
                Label label = new Label(){
                    Position = new Point(0f, this.lines[pageId] * height),
                    Size = new Size(pages[pageId].LocalArea.Width, height),
                    FontSize = TextFontSize,
                    FontColor = Color.Black,
                    Layer = this.Layer + 1,
                    Text = lines[i],
                    TextAlignment = textAlignment
                };
                pages[pageId].Add(label);
                this.lines[pageId]++;
            }
        }
        /// <summary>
        /// Draws a thin horizontal rule centered in one row: 0.001953125 high, offset by
        /// (0.022460938 − 0.001953125) / 2 ≈ 0.01025 within the row, then moves to the next row.
        /// </summary>
        protected void AddSeparator(int pageId)
        {
            float height = 0.022460938f;
            // The width comes from page 1, which equals any page's width since all pages are
            // created with the same area.
            pages[pageId].Add(new Separator(){
                Position = new Point(0f, lines[pageId] * height + (height - 0.001953125f)*0.5f),
                Size = new Size(pages[1].LocalArea.Width, 0.001953125f),
                Layer = this.Layer + 1
            });
            lines[pageId]++;
        }
        /// <summary>
        /// Potions lock both arrows so the popup stays on its current page. Otherwise the left
        /// arrow is off on the first page and the right arrow is off on the last.
        /// </summary>
        protected void UpdateButtonNavigationsStates()
        {
            if(Equipment != null && Equipment.Type == EquipmentType.Potion)
            {
                leftButton.State = ControlState.Disabled;
                rightButton.State = ControlState.Disabled;
                return;
            }

            if(currentPage == 0){
                leftButton.State = ControlState.Disabled;
            } else {
                leftButton.State = ControlState.Enabled;
            }
            if(currentPage == pages.Length -1){
                rightButton.State = ControlState.Disabled;
            } else {
                rightButton.State = ControlState.Enabled;
            }
        }
        /// <summary>
        /// Shows Button children other than the close and arrow buttons only while page 0 is
        /// active, and hides them on other pages. It is virtual so subclasses can apply their own
        /// rules.
        /// </summary>
        public virtual void UpdateButtonStates()
        {
            List<BaseUIElement> toBeKeeped = new List<BaseUIElement>();
            toBeKeeped.Add(closeButton);
            toBeKeeped.Add(leftButton);
            toBeKeeped.Add(rightButton);
            if(currentPage == 0)
            {
                foreach(BaseUIElement element in Children){
                    if(element is Button && !toBeKeeped.Contains(element)){
                        (element as Button).Visible = true;
                    }
                }
            }
            else
            {
                foreach(BaseUIElement element in Children){
                    if(element is Button && !toBeKeeped.Contains(element)){
                        (element as Button).Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the current page, shows pageId, and then refreshes everything that depends on the
        /// page. pageId must be a valid index into pages.
        /// </summary>
        protected void SetPage(int pageId)
        {
            pages[currentPage].State = ControlState.Invisible;
            currentPage = pageId;
            pages[currentPage].State = ControlState.Enabled;
            UpdateThirdPageItemVisibility();
            // Set through the language key. Entries 0 and 2 hold the item name, and entry 1 holds
            // the fixed compare key.
            titleLabel.I18nIdentifier = titles[currentPage];
            UpdateButtonNavigationsStates();
            UpdateButtonStates();
        }

        /// <summary>
        /// Only acts while page 2 is shown. The header that does not apply is
        /// hidden: the single-item copy when there is a compare item, otherwise the comparison
        /// copy. The header that applies is shown.
        /// </summary>
        private void UpdateThirdPageItemVisibility(){
            if(currentPage == 2)
            {
                bool hasCompareItem = leftItemWidget.Item != null;
                singleItemBackgroundThirdPage.Visible = !hasCompareItem;
                singleItemLabelThirdPage.Visible = !hasCompareItem;
                singleItemWidgetThirdPage.Visible = !hasCompareItem;
                multiItemBackgroundThirdPage.Visible = hasCompareItem;
                leftItemWidgetThirdPage.Visible = hasCompareItem;
                rightItemWidgetThirdPage.Visible = hasCompareItem;
                leftItemLabelThirdPage.Visible = hasCompareItem;
                rightItemLabelThirdPage.Visible = hasCompareItem;
            }
        }

        /// <summary>
        /// Goes one page back, never below 0. Without a compare item page 1 is skipped, so from
        /// page 2 the popup goes straight to page 0.
        /// </summary>
        private void OnLeftButtonClicked(BaseUIElement sender, Command e)
        {
            int pageId = currentPage - 1;
            if(pageId <= 0){
                pageId = 0;
            }
            if(leftItemWidget.Item == null && pageId == 1){
                pageId = 0;
            }
            SetPage(pageId);
            // The page has already changed when subscribers run. With no subscriber, the command
            // is marked handled.
            if(ClickedLeft != null)
            {
                ClickedLeft(sender, e);
            }
            else
            {
                e.IsHandled = true;
            }
        }

        /// <summary>
        /// Goes one page forward, never past the last page. Without a compare item, page 0 jumps
        /// straight to page 2, skipping the empty comparison.
        /// </summary>
        private void OnRightButtonClicked(BaseUIElement sender, Command e)
        {
            int pageId = currentPage + 1;
            if(pageId >= pages.Length - 1){
                pageId = pages.Length  - 1;
            }
            if(leftItemWidget.Item == null && pageId == 1){
                pageId = 2;
            }
            SetPage(pageId);
            if(ClickedRight != null)
            {
                ClickedRight(sender, e);
            }
            else
            {
                e.IsHandled = true;
            }
        }
        /// <summary>
        /// Hides the popup first, then passes the click to CloseClicked subscribers, or marks it
        /// handled if there are none.
        /// </summary>
        protected void OnCloseButtonClicked(BaseUIElement sender, Command e)
        {
            Visible = false;
            if(CloseClicked != null)
            {
                CloseClicked(sender, e);
            }
            else
            {
                e.IsHandled = true;
            }
        }
    }
}
