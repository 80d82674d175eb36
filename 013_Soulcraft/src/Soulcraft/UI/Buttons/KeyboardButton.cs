/*
 * Extends the UI button with three state texts and a ContentValues flag, and saves and loads them
 * as XML attributes alongside the base button's data. The State setter is the one place here that
 * copies a state text into the label. A key that was just built or loaded therefore shows its
 * texts only after State is set.
 */
using System.ComponentModel;

using Delta.Utilities.Xml;

namespace Soulcraft.UI.Buttons
{
    /// <summary>
    /// A key of the on-screen keyboard. A character key carries one value for each keyboard state
    /// (0 upper case, 1 lower case, 2 symbols) and shows the value of its state. A key with content
    /// values (shift, space, enter...) keeps the label its layout gives it.
    /// </summary>
    public class KeyboardButton : Delta.UserInterface.Controls.Button
    {
        #region Properties

        [Category( "Keyboard" )]
        [Browsable( true )]
        public string FirstStateValue { get; set; }

        [Category( "Keyboard" )]
        [Browsable( true )]
        public string SecondStateValue { get; set; }

        [Category( "Keyboard" )]
        [Browsable( true )]
        public string ThirdStateValue { get; set; }

        /// <summary>
        /// The key shows its own label and types nothing.
        /// </summary>
        [Category( "Keyboard" )]
        [Browsable( true )]
        public bool ContentValues { get; set; }

        /// <summary>
        /// The keyboard state the key shows.
        /// </summary>
        [Browsable( false )]
        public int State
        {
            get { return this.state; }
            set
            {
                // The state is kept even when the label is not changed, so the getter always
                // returns the last value set.
                this.state = value;

                // Keys with ContentValues, or with no label yet, keep their text. A state outside
                // 0 to 2 also leaves the text as it was.
                if ( !this.ContentValues && this.ButtonLabel != null )
                {
                    switch ( value )
                    {
                        case 0:
                            this.ButtonLabel.Text = this.FirstStateValue;
                            break;
                        case 1:
                            this.ButtonLabel.Text = this.SecondStateValue;
                            break;
                        case 2:
                            this.ButtonLabel.Text = this.ThirdStateValue;
                            break;
                    }
                }
            }
        }
        private int state;

        #endregion


        #region Xml names

        /// <summary>
        /// SaveToXml and LoadFromXml share these attribute names, so renaming one would stop saved
        /// layouts from supplying that value.
        /// </summary>
        private const string FirstStateValueProperty = "FirstStateValue";
        private const string SecondStateValueProperty = "SecondStateValue";
        private const string ThirdStateValueProperty = "ThirdStateValue";
        private const string ContentValuesProperty = "ContentValues";

        #endregion


        public KeyboardButton()
            : this( false )
        {
        }

        public KeyboardButton( bool constructFromContent )
            : base( constructFromContent )
        {
            // Empty strings rather than null give the label and the saved attributes a defined
            // text.
            this.FirstStateValue = "";
            this.SecondStateValue = "";
            this.ThirdStateValue = "";
        }


        public override XmlNode SaveToXml( XmlNode parentNode, XmlInfo info )
        {
            XmlNode node = base.SaveToXml( parentNode, info );

            // The keyboard values are saved only in instance mode; other modes save just the base
            // button data.
            if ( info.Mode == LoadSaveMode.InstanceMode )
            {
                node.AddAttribute( FirstStateValueProperty, this.FirstStateValue );
                node.AddAttribute( SecondStateValueProperty, this.SecondStateValue );
                node.AddAttribute( ThirdStateValueProperty, this.ThirdStateValue );
                node.AddAttribute( ContentValuesProperty, this.ContentValues.ToString() );
            }

            return node;
        }


        public override void LoadFromXml( XmlNode node, XmlInfo info )
        {
            base.LoadFromXml( node, info );

            if ( info.Mode == LoadSaveMode.InstanceMode )
            {
                this.FirstStateValue = node.GetAttribute( FirstStateValueProperty, false );
                this.SecondStateValue = node.GetAttribute( SecondStateValueProperty, false );
                this.ThirdStateValue = node.GetAttribute( ThirdStateValueProperty, false );
                // bool.ToString writes True, so only that exact text reads back as true. Anything
                // else GetAttribute returns, including lowercase true, gives false.
                this.ContentValues = node.GetAttribute( ContentValuesProperty, false ) == true.ToString();
            }
        }
    }
}
