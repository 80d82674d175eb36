using System;
using System.Data;
using System.Data.SqlClient;

namespace Delta.Utilities.Database
{
	/// <summary>
	/// Adds typed parameters to SQL commands; a null value is sent as SQL NULL.
	/// </summary>
	public static class SqlHelper
	{
		public static void AddParameter(SqlCommand command, string name, SqlDbType type, object value)
		{
			command.Parameters.Add(name, type).Value = value ?? DBNull.Value;
		}

		public static void AddParameterSize(SqlCommand command, string name, SqlDbType type, int size, object value)
		{
			command.Parameters.Add(name, type, size).Value = value ?? DBNull.Value;
		}
	}
}
