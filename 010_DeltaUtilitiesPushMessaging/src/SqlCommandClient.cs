/*
 * Stores push commands in a database table and takes them back out one at a time, so the table
 * acts as a queue. Enqueue inserts one row per command with parameterized values, and the list
 * overload calls it for each item. Dequeue reads one row, rebuilds the Command from it and deletes
 * that row by id before returning it. All calls use the single connection helper created in the
 * constructor, which Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Delta.Utilities.Database;
using Delta.Utilities.Helpers;
using Delta.Utilities.PushMessaging.Command;

namespace Delta.Utilities.PushMessaging
{
    public class SqlCommandClient : IDisposable
    {
        private const string TableName = "command";
        private SqlConnectionHelper sqlConnection;

        /// <summary>
        /// Exposes the underlying connection, so other code can run statements on the same link.
        /// </summary>
        public SqlConnection Connection
        {
            get { return sqlConnection.SqlConnection; }
        }

        public SqlCommandClient()
        {
            sqlConnection = new SqlConnectionHelper(
                       "sqlserver.example",
                       "WelvofenPushServer",
                       "DB_PASSWORD_PLACEHOLDER",
                       "welvofenpush");
        }

        public bool Enqueue(CommandType cmdType, byte gameId, PushServiceMode mode, string param1, string param2)
        {
            return Enqueue(new Command.Command(cmdType, gameId, mode, param1, param2));
        }

        /// <summary>
        /// Unlike the single-command overload, true here means at least one insert failed. Every
        /// item is still tried after a failure, and an empty list returns false.
        /// </summary>
        public bool Enqueue(IList<Command.Command> commandList)
        {
            bool hadError = false;
            foreach(Command.Command pushCommand in commandList)
            {
                if(Enqueue(pushCommand) == false)
                {
                    hadError = true;
                }
            }

            return hadError;
        }

        /// <summary>
        /// Returns true when the insert ran. Any exception is logged with the command type and
        /// gives false instead of propagating.
        /// </summary>
        public bool Enqueue(Command.Command pushCommand)
        {
            try
            {
                SqlCommand command = new SqlCommand("INSERT INTO [command] ([type], [gameid], [service], [param1], [param2]) VALUES (@type, @gameid, @service, @param1, @param2)", sqlConnection.SqlConnection);
                SqlHelper.AddParameter(command, "@type", System.Data.SqlDbType.TinyInt, (byte)pushCommand.CommandType);
                SqlHelper.AddParameter(command, "@gameid", System.Data.SqlDbType.TinyInt, pushCommand.GameId);
                SqlHelper.AddParameter(command, "@service", System.Data.SqlDbType.TinyInt, (byte) pushCommand.ServiceMode);
                // Both parameters are sized at 200 characters, and builder messages stay within
                // this because they are cut to 190.
                SqlHelper.AddParameterSize(command, "@param1", System.Data.SqlDbType.VarChar, 200, pushCommand.Param1);
                SqlHelper.AddParameterSize(command, "@param2", System.Data.SqlDbType.VarChar, 200, pushCommand.Param2);
                command.ExecuteNonQuery();

                return true;
            }
            catch(Exception ex)
            {
                Log.Info("Failed to enqueue command '" + pushCommand.CommandType + "': " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Returns null when the table is empty, when the delete removes no row, or on any
        /// exception. A command is returned only after its row has been deleted.
        /// </summary>
        public Command.Command Dequeue()
        {
            try
            {
                Command.Command newCommand = null;
                // The value -1 marks that no row was read, because it changes only when
                // reader.Read succeeds.
                int dbId = -1;

                SqlCommand command = new SqlCommand("SELECT TOP(1) [id], [type], [gameid], [service], [param1], [param2] FROM [command]", sqlConnection.SqlConnection);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if(reader.Read())
                    {
                        // Values are parsed from their string form, so a null numeric column or a
                        // number outside byte range throws and ends in the catch. Null param
                        // columns become empty strings.
                        dbId = int.Parse(reader["id"].ToString());
                        byte msgType = byte.Parse(reader["type"].ToString());
                        byte msgGameId = byte.Parse(reader["gameid"].ToString());
                        byte msgService = byte.Parse(reader["service"].ToString());
                        string msgParam1 = reader["param1"].ToString();
                        string msgParam2 = reader["param2"].ToString();

                        newCommand = new Command.Command((CommandType) msgType, msgGameId, (PushServiceMode) msgService, msgParam1, msgParam2);
                    }
                }

                if(dbId > -1)
                {
                    command = new SqlCommand("DELETE FROM [command] WHERE [id] = @id", sqlConnection.SqlConnection);
                    SqlHelper.AddParameter(command, "@id", System.Data.SqlDbType.Int, dbId);
                    // Zero affected rows means the row was already gone, and the command read
                    // above is dropped.
                    if(command.ExecuteNonQuery() > 0)
                    {
                        return newCommand;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Info("Failed to dequeue a command: " + ex.Message);
            }

            return null;
        }

        public void Dispose()
        {
            sqlConnection.Dispose();
        }
    }
}
