using System;
using System.Data;
using System.Data.SqlClient;

namespace Delta.Utilities.Database
{
	/// <summary>
	/// One connection to an SQL Server database. It is opened on first use, and opened again after
	/// it was closed.
	/// </summary>
	public class SqlConnectionHelper : IDisposable
	{
		private readonly SqlConnection connection;

		public SqlConnectionHelper(string server, string username, string password, string database)
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = server;
			builder.UserID = username;
			builder.Password = password;
			builder.InitialCatalog = database;
			connection = new SqlConnection(builder.ConnectionString);
		}

		public SqlConnection SqlConnection
		{
			get
			{
				if (connection.State != ConnectionState.Open)
				{
					connection.Close();
					connection.Open();
				}
				return connection;
			}
		}

		public void Dispose()
		{
			connection.Dispose();
		}
	}
}
