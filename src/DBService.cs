using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using Npgsql;

namespace BankDocFirm
{
	/// <summary>
	/// The program's data layer: calls the database's functions by name and runs plain SQL.
	/// Parameters are passed in the order they are added. The connection string is the
	/// "BankDocFirm" entry of App.config.
	/// </summary>
	public class DBService
	{
		private NpgsqlConnection conn;
		private NpgsqlTransaction trans;
		private ArrayList parameters = new ArrayList();
		/// <summary>
		/// True: each call opens and closes the connection itself. False: the connection stays
		/// open between Connect and Disconnect.
		/// </summary>
		public bool AutoCloseConnection = true;

		public DBService()
		{
			conn = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["BankDocFirm"].ConnectionString);
		}

		/// <summary>
		/// Adds a parameter, converting the value to the declared type: WChar to string, BigInt to
		/// long, Double to double. The name only documents the call.
		/// </summary>
		public void AddParameter(string name, OleDbType type, object value)
		{
			switch (type)
			{
				case OleDbType.WChar:
					value = Convert.ToString(value);
					break;
				case OleDbType.BigInt:
					value = Convert.ToInt64(value);
					break;
				case OleDbType.Double:
					value = Convert.ToDouble(value);
					break;
			}
			NpgsqlParameter p = new NpgsqlParameter();
			p.Value = value;
			parameters.Add(p);
		}

		public void Reset()
		{
			parameters.Clear();
		}

		public void Connect()
		{
			if (conn.State != ConnectionState.Open)
				conn.Open();
		}

		public void Disconnect()
		{
			trans = null;
			conn.Close();
		}

		public void BeginTransaction()
		{
			trans = conn.BeginTransaction();
		}

		public void CommitTransaction()
		{
			trans.Commit();
			trans = null;
		}

		public void RollbackTransaction()
		{
			trans.Rollback();
			trans = null;
		}

		/// <summary>
		/// Runs a database function and returns its rows in a DataSet whose first table is "Table".
		/// </summary>
		public DataSet ExecuteSPDataSet(string name)
		{
			return Fill(Command(name, CommandType.StoredProcedure));
		}

		public void ExecuteSP(string name)
		{
			Execute(Command(name, CommandType.StoredProcedure));
		}

		public DataSet ExecuteSqlDataSet(string sql)
		{
			return Fill(Command(sql, CommandType.Text));
		}

		public void ExecuteSql(string sql)
		{
			Execute(Command(sql, CommandType.Text));
		}

		private NpgsqlCommand Command(string text, CommandType type)
		{
			NpgsqlCommand cmd = new NpgsqlCommand(text, conn, trans);
			cmd.CommandType = type;
			foreach (NpgsqlParameter p in parameters)
				cmd.Parameters.Add(p.Clone());
			return cmd;
		}

		private void Execute(NpgsqlCommand cmd)
		{
			Connect();
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				if (AutoCloseConnection)
					Disconnect();
			}
		}

		/// <summary>
		/// The columns are read first without running the command, so that smallint columns can
		/// be declared Byte (the forms unbox TypeDoc, TypeOperation and PaySystem as byte).
		/// </summary>
		private DataSet Fill(NpgsqlCommand cmd)
		{
			DataSet ds = new DataSet();
			DataTable table = ds.Tables.Add("Table");
			Connect();
			try
			{
				using (NpgsqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SchemaOnly))
				{
					for (int i = 0; i < reader.FieldCount; i++)
					{
						Type type = reader.GetFieldType(i);
						if (type == typeof(short))
							type = typeof(byte);
						else if (type == typeof(DBNull))
							type = typeof(object);
						table.Columns.Add(reader.GetName(i), type);
					}
				}
				new NpgsqlDataAdapter(cmd).Fill(ds, "Table");
			}
			finally
			{
				if (AutoCloseConnection)
					Disconnect();
			}
			return ds;
		}
	}
}
