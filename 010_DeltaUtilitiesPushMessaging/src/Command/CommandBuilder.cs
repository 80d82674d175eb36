/*
 * Collects users, games, services, a message and a ladder flag through chained calls, then expands
 * them into a flat list of push commands. Each setter returns the builder, so calls can be chained
 * before Build. Build pairs every stored game with every service and, when users were added, with
 * every user. With the ladder flag set, Build instead emits one command per game. A builder with
 * no games yields an empty list.
 */
using System;
using System.Collections.Generic;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.PushMessaging.Command
{
    public class CommandBuilder
    {
        /// <summary>
        /// AddMessage cuts longer messages to their first 190 characters, so a 250-character text
        /// keeps characters 0 to 189.
        /// </summary>
        public const int MaxMessageLength = 190;
        public const int GamesCount = 2;

        private HashSet<string> userIds;
        private HashSet<byte> gameIds;
        private HashSet<byte> services;
        private string message;
        private bool isLadder;

        public CommandBuilder()
        {
            userIds = new HashSet<string>();
            gameIds = new HashSet<byte>();
            services = new HashSet<byte>();
            message = "";
            isLadder = false;
        }
        public CommandBuilder AddUser(string userId)
        {
            // Null and empty ids are skipped, and the set drops duplicates.
            if (userId != null && !userId.Equals(""))
            {
                userIds.Add(userId);
            }

            return this;
        }

        public CommandBuilder AddGame(byte gameId)
        {
            // Game id 0 is ignored, so it never produces a command.
            if (gameId > 0)
            {
                gameIds.Add(gameId);
            }

            return this;
        }

        public CommandBuilder AddService(PushServiceMode service)
        {
            services.Add((byte)service);

            return this;
        }

        public CommandBuilder AddMessage(string msg)
        {
            if (msg == null)
            {
                msg = "";
            }
            if (msg.Length > MaxMessageLength)
            {
                message = msg.Substring(0, MaxMessageLength);
            }
            else
            {
                message = msg;
            }

            return this;
        }

        public CommandBuilder SetLadder(bool setLadder)
        {
            isLadder = setLadder;

            return this;
        }

        /// <summary>
        /// Example: two games, no services added and three users give 2 x 5 x 3 = 30 User commands.
        /// With no users, the same input gives 2 x 5 = 10 Default commands.
        /// </summary>
        public IList<Command> Build()
        {
            IList<Command> result = new List<Command>();

            // The set is filled in place, so later Build calls on this builder keep all five
            // non-Unknown modes.
            if (services.Count == 0)    // add all supported services
            {
                PushServiceMode[] serviceModes = EnumHelper.GetValues<PushServiceMode>();
                foreach (PushServiceMode serviceMode in serviceModes)
                {
                    if (serviceMode != PushServiceMode.Unknown)
                    {
                        services.Add((byte)serviceMode);
                    }
                }
            }

            foreach (byte gameId in gameIds)
            {
                // Ladder commands ignore services and users, and they carry Unknown as the mode.
                if (isLadder == true)
                {
                    Command newCommand = new Command(CommandType.LadderWinners, gameId, PushServiceMode.Unknown, "", message);
                    result.Add(newCommand);
                }
                else
                {
                    foreach (byte service in services)
                    {
                        Command newCommand = null;
                        if (userIds.Count > 0)
                        {
                            foreach (string userid in userIds)
                            {
                                result.Add(new Command(CommandType.User, gameId, (PushServiceMode) service, userid, message));
                            }
                        }
                        else
                        {
                            newCommand = new Command(CommandType.Default, gameId, (PushServiceMode)service, "", message);
                        }

                        if (newCommand != null)
                        {
                            result.Add(newCommand);
                        }
                    }
                }
            }

            return result;
        }
    }
}
