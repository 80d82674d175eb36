using Delta.UserInterface.Materials;

namespace Soulcraft.UI.Buttons
{
    /// <summary>
    /// Tab button of the main menu; its icon names the main page it opens.
    /// </summary>
    public class MainTabButton : IconButton
    {
        public MainTabButton()
            : this( false )
        {
        }

        public MainTabButton( bool constructFromContent )
            : base( constructFromContent )
        {
            this.ActiveMaterial = new Material( "MainTabActive" );
        }
    }
}
