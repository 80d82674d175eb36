using System;
using System.Collections.Generic;

using Delta.UserInterface.Base;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Xml;

using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Equipment;

namespace Soulcraft.Social
{
    /// <summary>
    /// Object definining a default enemy in the world challenge.
    /// </summary>
    public class DefenseEnemy : IXmlSavable
    {
        /// <summary>An equals comparer for <see cref="DefenseEnemy"/></summary>
        public sealed class DefenseEnemyComparer : IEqualityComparer<DefenseEnemy>
        {
            /// <summary>determines whether the specified <see cref="DefenseEnemy"/> a is equal to <see cref="DefenseEnemy"/> b</summary>
            /// <param name="x">The first <see cref="DefenseEnemy"/> for comparison.</param>
            /// <param name="y">The second <see cref="DefenseEnemy"/> for comparison.</param>
            /// <returns>true if the <see cref="DefenseEnemy"/> objects are considered equal</returns>
            /// <seealso cref="IEqualityComparer{T}.Equals(T,T)"/>
            public bool Equals(DefenseEnemy x, DefenseEnemy y)
            {
                // Equality uses only the enemy type; level and prices are ignored, and a null
                // enemy or null type is never equal, not even to itself.
                return x != null && y != null && x.EnemyType != null && y.EnemyType != null && x.EnemyType.Equals(y.EnemyType);
            }

            /// <summary>returns a hash code for the specified object.</summary>
            /// <param name="obj">The <see cref="DefenseEnemy"/> for which a hash code is to be returned.</param>
            /// <returns>A hash code for the specified object.</returns>
            /// <seealso cref="System.Object.GetHashCode()"/>
            public int GetHashCode(DefenseEnemy obj)
            {
                // The hash uses the type full name, matching equality on type; null input hashes
                // to 0.
                if (obj != null && obj.EnemyType != null)
                    return obj.EnemyType.FullName.GetHashCode();
                else
                    return 0;
            }
        }

        #region Constants

        /// <summary>The keyword to be used in xml representations.</summary>
        private const string DefenseEnemyKeyword = "DefenseEnemy";

        /// <summary>The property used to store the enemy type in xml.</summary>
        private const string EnemyTypeProperty = "EnemyType";

        /// <summary>The property used to store the level in xml.</summary>
        private const string LevelProperty = "Level";

        /// <summary>The property used to store the defense in xml.</summary>
        private const string DefensePriceProperty = "DefensePrice";

        #endregion

        #region Properties

        /// <summary>Gets the <see cref="BaseEnemy">enemy type</see>.</summary>
        /// <value>The type of the enemy.</value>
        public Type EnemyType { get; private set; }

        /// <summary>Gets or sets the level.</summary>
        /// <value>The level.</value>
        public int Level { get; set; }

        /// <summary>Backup for default prices</summary>
        private SecureLong defensePrice;
        /// <summary>The defense price.</summary>
        public SecureLong DefensePrice
        {
            get
            {
                return this.defensePrice;
            }
            set
            {
                // Non-positive values are clamped to 1, so the price is always at least 1; e.g.
                // setting 0 or -5 stores 1.
                this.defensePrice = (long)value > 0 ? value : (SecureLong)1;
            }
        }

        /// <summary>Experience price factor over the calculation basis.</summary>
        public float BaseExpFactor;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DefenseEnemy"/> class with specified enemy
        /// type <see cref="BaseEnemy"/>.
        /// </summary>
        public DefenseEnemy() : this(typeof(BaseEnemy), 1)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="DefenseEnemy"/> class.</summary>
        /// <param name="enemyType">Type of the enemy.</param>
        public DefenseEnemy(Type enemyType) : this(enemyType, 1)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="DefenseEnemy"/> class.</summary>
        /// <param name="enemyType">Type of the enemy.</param>
        /// <param name="level">The level.</param>
        public DefenseEnemy(Type enemyType, int level)
        {
            this.EnemyType = enemyType;
            this.Level = level;

            // Setting 0 through the property stores 1, so a new enemy never has a zero price.
            DefensePrice = (SecureLong)0L;
        }

        /// <summary>
        /// Gets the current costs for fighting with defaults.
        /// </summary>
        /// <returns>The number crystals that have to be payed.</returns>
        public SecureLong GetDefensePointPrice()
        {
            // The stored price is the base scaled by ItemHelper using the current level.
            return (SecureLong)ItemHelper.GetItemSoulPrice((long)this.DefensePrice, this.Level);
        }

        /// <summary>
        /// Gets the current costs for fighting with defaults at a certain level.
        /// </summary>
        /// <param name="level">The level of the enemy that is being evaluated.</param>
        /// <returns>The number crystals that have to be payed.</returns>
        public SecureLong GetDefensePointPrice(int level)
        {
            return (SecureLong)ItemHelper.GetItemSoulPrice((long)this.DefensePrice, level);
        }

        /// <summary>
        /// Gets the amount of gold that is earned once a fight is won.
        /// </summary>
        /// <returns>The gold that will be earned.</returns>
        public SecureLong GetGoldPrice()
        {
            // BaseExpFactor of 0 means defaults were not loaded; loading them also overwrites
            // DefensePrice.
            if(this.BaseExpFactor == 0)
                GetDefaultValues();

            // e.g. with BaseExpFactor 4 and an item gold price of 250 at this level, the reward is
            // 1000; the product is truncated to a whole number.
            return new SecureLong((long)(this.BaseExpFactor * ItemHelper.GetItemGoldPrice(0.5f, this.Level)));
        }

        /// <summary>
        /// Gets the amount of gold that is earned once a fight is won.
        /// </summary>
        /// <param name="level">The level of the enemy that is being evaluated.</param>
        /// <returns>The gold that will be earned.</returns>
        public SecureLong GetGoldPrice(int level)
        {
            // The same lazy default load as the parameterless overload; the factor depends on the
            // enemy type, not the given level.
            if (this.BaseExpFactor == 0)
                GetDefaultValues();

            return new SecureLong((long)(BaseExpFactor * ItemHelper.GetItemGoldPrice(0.5f, level)));
        }

        #region Implementation of IXmlSavable

        /// <summary>Sets the savable object identifier.</summary>
        /// <param name="identifier">The identifier.</param>
        public void SetIdentifier(int identifier)
        { }

        /// <summary>Gets the savable object identifier.</summary>
        /// <returns>An identifier unique within the instance of the implementing class.</returns>
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            // -1 is returned for every instance, and SetIdentifier ignores its argument.
            return -1;
        }

        /// <summary>
        /// Converts the information of the current instance into an <see cref="XmlNode"/>. Either the
        /// parent node should be given or the document, as no nodes can be created without a
        /// document. Therefore, this method has to return the node it has created itself but it will
        /// attach it to the provided parent node. The name of the returned node should be:
        ///   <code>typeof(OwnClass).Name</code>
        /// The conversion has to be symmetric with <see cref="LoadFromXml"/> so that no data is lost
        /// during saving and loading.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="info">Information about the environment and the save operation.</param>
        /// <returns>The newly created node.</returns>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode result = info.SaveToXml(parentNode, DefenseEnemyKeyword, this);

            // The type is written as full name plus assembly name so Type.GetType can resolve it
            // on load.
            result.AddAttribute(EnemyTypeProperty, this.EnemyType.FullName + "," + this.EnemyType.Assembly.GetName().Name);
            result.AddAttribute(LevelProperty, this.Level.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            // Invariant culture keeps numbers parseable on devices with other locale settings.
            result.AddAttribute(DefensePriceProperty, this.DefensePrice.GetValue().ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));

            return result;
        }

        /// <summary>
        /// Fills the members of the current instance with values from the provided node. The
        /// provided node will be a child node created by the <see cref="SaveToXml"/> method with the
        /// name <code>typeof(OwnClass).Name</code>. This method shoul only load the data saved
        /// with the <see cref="SaveToXml"/> method and <b>not</b> the data saved with the base classes.
        /// The loading has to be symmetric with saving.
        /// </summary>
        /// <param name="node">The node containing the data to be loaded.</param>
        /// <param name="info">Information about the environment and the save operation.</param>
        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            string enemyType = node.GetAttribute(EnemyTypeProperty);
            // An empty attribute keeps the current enemy type; an unresolvable name makes
            // Type.GetType return null.
            if (enemyType != "")
                this.EnemyType = Type.GetType(enemyType);

            // A missing or non-numeric level attribute throws here, before the price is read.
            this.Level = int.Parse(node.GetAttribute(LevelProperty), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

            // The property clamps a stored 0 or negative value to 1.
            this.DefensePrice = (SecureLong)long.Parse(node.GetAttribute(DefensePriceProperty), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }

        #endregion

        /// <summary>
        /// Loads the default values.
        /// </summary>
        public void GetDefaultValues()
        {
            // The defaults are looked up by short type name; a lookup that is not a BaseUnit gives
            // null and throws on the next line.
            BaseUnit enemy = GameplayValues.GetDefaultValueObject(this.EnemyType.Name) as BaseUnit;
            // Power grows exponentially with level: e.g. BaseKillXP 100 at level 10 gives 100 *
            // (2^1.2 + 2) ≈ 100 * 4.30 ≈ 430.
            double enemyPower = (long)enemy.BaseKillXP * (Math.Pow(2, this.Level * 0.12) + this.Level * 0.2);

            // Half the power becomes the price, e.g. 430 gives 215; values under 1 are clamped to
            // 1.
            this.DefensePrice = new SecureLong((long)(enemyPower / 2));
            this.BaseExpFactor = (long)enemy.BaseKillXP * 0.2f;
        }
    }
}
