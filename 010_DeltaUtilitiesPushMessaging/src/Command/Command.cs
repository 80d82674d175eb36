/*
 * Defines the command kinds and a record for one push command, whose values are set once by the
 * constructor and are only read afterwards.
 */
namespace Delta.Utilities.PushMessaging.Command
{
    public enum CommandType
    {
        Unknown = 0,
        Default,
        User,
        LadderWinners
    }
    public class Command
    {
        public CommandType CommandType { get; private set; }
        public byte GameId { get; private set; }
        public PushServiceMode ServiceMode{ get; private set; }
        /// <summary>
        /// Holds the user id for User commands and is empty for the other kinds. Param2 holds the
        /// message text.
        /// </summary>
        public string Param1 { get; private set; }
        public string Param2 { get; private set; }

        public Command(CommandType type, byte gameid, PushServiceMode mode, string param1, string param2)
        {
            CommandType = type;
            GameId = gameid;
            ServiceMode = mode;
            Param1 = param1;
            Param2 = param2;
        }
    }
}
