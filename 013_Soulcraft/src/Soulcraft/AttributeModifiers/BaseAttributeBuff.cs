/*
 * Serves as the abstract base for attribute buffs. A buff counts as active only while it has a
 * Target, and on every Tick it passes the target's BuffProperties to ApplyValues, which subclasses
 * override to change them. Each instance draws its own BaseRandom when it is built. That value and
 * the Primary flag are written to and read back from XML only in instance mode. Clone copies this
 * state into a new instance of the runtime type.
 */
using System;
using System.ComponentModel;

using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Delta.Utilities.Helpers;

using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers
{
    public abstract class BaseAttributeBuff : AttributeModifier, IXmlSavable
    {
        public const string BuffKeyword = "Buff";
        /// <summary>
        /// Attribute name under which BaseRandom is stored; save and load both use it, so changing
        /// the string leaves earlier saved data unreadable for this value.
        /// </summary>
        private const string BasePercentageProperty = "BasePersentage";
        private const string PrimaryProperty = "Primary";

        [Browsable( false )]
        public AttributeBuffType Type { get; private set; }

        [Browsable( false )]
        public float BaseRandom { get; set; }

        [Browsable( false )]
        public bool Primary { get; set; }

        [Browsable( false )]
        public override bool IsActive
        {
            get
            {
                return Target != null;
            }
        }

        public virtual string GetNamePrefix() { return string.Empty; }
        public virtual string GetNameSuffix() { return string.Empty; }

        public BaseAttributeBuff( string setName, ICaster setCaster, AttributeBuffType setType )
            : base( setName, setCaster )
        {
            Type = setType;
            // Each buff gets its own roll between 0 and 1 when it is created; loading in instance
            // mode overwrites it with the saved roll.
            BaseRandom = RandomHelper.RandomFloat( 0, 1 );
        }

        public void SetIdentifier( int identifier )
        {
        }

        public int GetIdentifier( bool tellIfIdentifierNeeded )
        {
            return -1;
        }

        public virtual XmlNode SaveToXml( XmlNode parentNode, XmlInfo info )
        {
            XmlNode node = info.SaveToXml( parentNode, BuffKeyword, this );

            if ( info.Mode == LoadSaveMode.InstanceMode )
            {
                // Invariant culture keeps the decimal point independent of the machine's locale,
                // matching the invariant parse in LoadFromXml.
                node.AddAttribute( BasePercentageProperty, 
                    BaseRandom.ToString( System.Globalization.CultureInfo.InvariantCulture.NumberFormat ) );
                node.AddAttribute( PrimaryProperty, Primary.ToString() );
            }

            return node;
        }
        public virtual void LoadFromXml( XmlNode node, XmlInfo info )
        {
            if ( info.Mode == LoadSaveMode.InstanceMode )
            {
                BaseRandom = float.Parse( node.GetAttribute( BasePercentageProperty , false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat );

                // Primary is read only when the version check passes; otherwise it keeps its
                // current value.
                if ( info.CheckVersion( 76 ) )
                {
                    Primary = bool.Parse( node.GetAttribute( PrimaryProperty , false) );
                }
            }
        }

        public override void Tick()
        {
            // The base tick runs first, then the values are applied again on every tick while a
            // target is set.
            base.Tick();

            if ( Target != null )
            {
                ApplyValues( Target.BuffProperties );
            }
        }

        public virtual void ApplyValues( BuffProperties properties )
        {
        }

        public virtual void SetLevel( int level )
        {
        }


        public string GetDisplayValue()
        {
            return GetDisplayValue( Modifier );
        }

        public virtual string GetDisplayValue( float modifier )
        {
            // Rounds to the nearest whole number using Math.Round's default round-to-even rule, so
            // 12.5 shows as "12" and 13.5 as "14".
            return ( (long) Math.Round( modifier ) ).ToString();
        }

        public virtual BaseAttributeBuff Clone()
        {
            // Needs a public parameterless constructor on the concrete subclass, or CreateInstance
            // throws.
            BaseAttributeBuff buff = (BaseAttributeBuff) Activator.CreateInstance( GetType() );

            buff.IsActive = IsActive;
            buff.Name = Name;
            buff.Description = Description;
            buff.Modifier = Modifier;
            buff.SetCaster( Caster );
            buff.Type = Type;
            buff.BaseRandom = BaseRandom;
            buff.Primary = Primary;

            return buff;
        }
    }
}
