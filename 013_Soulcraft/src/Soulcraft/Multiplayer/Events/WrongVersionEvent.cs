/*
 * Shows the player a localized message box reporting a version mismatch. The event carries the
 * server's version as a 4-byte int after the base data. Execute formats the message text with the
 * local current version, in its short-int form, followed by that server version. The parameterless
 * constructor sets the server version to 0.
 */
using System.IO;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers;
using Soulcraft.UI.Scenes.Popups.Menu;

// ReSharper disable once CheckNamespace
namespace Soulcraft.Multiplayer.Events
{
    public class WrongVersionEvent : BaseNetworkEvent
    {
        #region Private Variables

        private int serverVersion;

        #endregion


        #region Public Constructors

        public WrongVersionEvent()
            : this(0)
        {
        }

        public WrongVersionEvent(int serverVersion)
        {
            this.serverVersion = serverVersion;
        }

        #endregion


        #region Public Methods

        public override void Execute()
        {
            // If there is no root scene, no message box is shown. The local version is passed
            // first and the server version second, matching the order of the arguments to the
            // messagetext_wrongversion entry.
            Program.RootScene?.ShowMessageBox(Localization.Get("messageheader_wrongversion"),
                Localization.Get("messagetext_wrongversion", SoulcraftVersionInfo.SoulcraftVersion.CurrentVersion.ToShortInt().ToString(), serverVersion.ToString()),
                MessageBoxPopup.MessageButton.OK);
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            // Read back with ReadInt32 right after the base data, so these two calls must stay in
            // the same position.
            writer.Write(serverVersion);
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            serverVersion = reader.ReadInt32();
        }

        #endregion
    }
}
