// Stand-in for the OLE DB Access provider (Microsoft.ACE.OLEDB.12.0), which is Windows-only and
// can't be had here. It holds only the members that DB_lib calls and hands on to SQLite through
// Microsoft.Data.Sqlite. It reads the two pieces of Access SQL that DB_lib sends: "?" marks, bound
// by position in the order the values are added, and #yyyy/MM/dd# date literals, which become the
// yyyy-MM-dd text dates that the schema stores. Its reader throws on a NULL value and when there
// is no current row, as OLE DB's does.
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal readonly SqliteConnection Sqlite;

        // Only the Data Source is SQLite's; the provider and password parts are passed over.
        public OleDbConnection(string connectionString)
        {
            var parts = new DbConnectionStringBuilder { ConnectionString = connectionString };
            Sqlite = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = (string)parts["Data Source"] }.ToString());
        }

        public void Open()
        {
            Sqlite.Open();
        }

        public void Close()
        {
            Sqlite.Close();
        }
    }

    public class OleDbParameterCollection
    {
        internal readonly List<object> Values = new List<object>();

        // OLE DB binds "?" marks by position, so the name is passed over.
        public void AddWithValue(string parameterName, object value)
        {
            Values.Add(value);
        }
    }

    public class OleDbCommand
    {
        private readonly string commandText;
        internal readonly OleDbConnection Connection;

        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            commandText = cmdText;
            Connection = connection;
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(ToSqlite().ExecuteReader());
        }

        public int ExecuteNonQuery()
        {
            return ToSqlite().ExecuteNonQuery();
        }

        private SqliteCommand ToSqlite()
        {
            int n = 0;
            string sql = Regex.Replace(commandText, @"#(\d{4})/(\d{2})/(\d{2})#", "'$1-$2-$3'");
            sql = Regex.Replace(sql, @"\?", m => "@p" + n++);
            var cmd = new SqliteCommand(sql, Connection.Sqlite);
            for (int i = 0; i < Parameters.Values.Count; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, Parameters.Values[i]);
            }
            return cmd;
        }
    }

    public class OleDbDataReader
    {
        internal readonly SqliteDataReader Sqlite;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            Sqlite = reader;
        }

        public bool Read()
        {
            return Sqlite.Read();
        }

        // SqliteDataReader throws on a NULL value and with no current row, as OLE DB does.
        public int GetInt32(int ordinal)
        {
            return Sqlite.GetInt32(ordinal);
        }

        public string GetString(int ordinal)
        {
            return Sqlite.GetString(ordinal);
        }

        public DateTime GetDateTime(int ordinal)
        {
            return Sqlite.GetDateTime(ordinal);
        }
    }

    public class OleDbDataAdapter
    {
        public OleDbCommand SelectCommand { get; }

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            SelectCommand = new OleDbCommand(selectCommandText, selectConnection);
        }

        // Opens and closes the connection itself, as OLE DB's adapter does.
        public void Fill(DataSet dataSet, string srcTable)
        {
            DataTable table = dataSet.Tables[srcTable] ?? dataSet.Tables.Add(srcTable);
            SelectCommand.Connection.Open();
            try
            {
                table.Load(SelectCommand.ExecuteReader().Sqlite);
            }
            finally
            {
                SelectCommand.Connection.Close();
            }
        }
    }
}
