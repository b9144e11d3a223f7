// Stand-in for the FTIL.OMS.Common database accessor (not available here), over PostgreSQL with Npgsql.
// A text that is one bare name runs as a stored procedure, as SQL Server runs a lone procedure name.
using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using Npgsql;

namespace FTIL.OMS.Common
{
	public interface IDBAccessor
	{
		bool EstablishConnection(string server, string database, string userId, string password);
		DataSet ExecuteQuery(string sQuery, IDictionary parameters);
	}

	public class DBAccessor : IDBAccessor
	{
		private NpgsqlConnection m_Connection;

		public bool EstablishConnection(string server, string database, string userId, string password)
		{
			try
			{
				NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder();
				builder.Host = server;
				builder.Database = database;
				builder.Username = userId;
				builder.Password = password;
				m_Connection = new NpgsqlConnection(builder.ConnectionString);
				m_Connection.Open();
				return true;
			}
			catch (Exception e)
			{
				Console.WriteLine(OMSException.Format(e));
				return false;
			}
		}

		public DataSet ExecuteQuery(string sQuery, IDictionary parameters)
		{
			lock (this)
			{
				NpgsqlCommand command = new NpgsqlCommand(sQuery, m_Connection);
				if (Regex.IsMatch(sQuery, @"^\s*\w+\s*$"))
				{
					command.CommandType = CommandType.StoredProcedure;
				}
				if (parameters != null)
				{
					foreach (DictionaryEntry entry in parameters)
					{
						command.Parameters.AddWithValue((string)entry.Key, entry.Value);
					}
				}
				DataSet dataSet = new DataSet();
				new NpgsqlDataAdapter(command).Fill(dataSet);
				return dataSet;
			}
		}
	}
}
