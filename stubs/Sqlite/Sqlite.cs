// Replacement for Mono.Data.Sqlite (not served for .NET): a thin layer handing on to the served
// Microsoft.Data.Sqlite package, with the members the game calls.
using System;
using System.Data;

namespace Mono.Data.Sqlite
{
    /// <summary>
    /// Mono.Data.Sqlite's connection derives from DbConnection, but this one only implements
    /// IDisposable, so it can't be passed where a DbConnection or IDbConnection is expected.
    /// </summary>
    public class SqliteConnection : IDisposable
    {
        internal readonly Microsoft.Data.Sqlite.SqliteConnection inner;

        public SqliteConnection(string connectionString)
        {
            inner = new Microsoft.Data.Sqlite.SqliteConnection(connectionString);
        }

        public ConnectionState State
        {
            get { return inner.State; }
        }

        public string DataSource
        {
            get { return inner.DataSource; }
        }

        public void Open()
        {
            inner.Open();
        }

        public void Close()
        {
            inner.Close();
        }

        public SqliteCommand CreateCommand()
        {
            return new SqliteCommand(inner.CreateCommand());
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }

    public class SqliteCommand : IDisposable
    {
        readonly Microsoft.Data.Sqlite.SqliteCommand _inner;

        internal SqliteCommand(Microsoft.Data.Sqlite.SqliteCommand inner)
        {
            _inner = inner;
        }

        public string CommandText
        {
            get { return _inner.CommandText; }
            set { _inner.CommandText = value; }
        }

        /// <summary>
        /// This gives Microsoft.Data.Sqlite's parameter collection, not Mono.Data.Sqlite's own
        /// SqliteParameterCollection, so code naming that type will not build against this stub.
        /// </summary>
        public Microsoft.Data.Sqlite.SqliteParameterCollection Parameters
        {
            get { return _inner.Parameters; }
        }

        public void Prepare()
        {
            _inner.Prepare();
        }

        public SqliteDataReader ExecuteReader()
        {
            return new SqliteDataReader(_inner.ExecuteReader());
        }

        public object ExecuteScalar()
        {
            return _inner.ExecuteScalar();
        }

        public int ExecuteNonQuery()
        {
            return _inner.ExecuteNonQuery();
        }

        public void Dispose()
        {
            _inner.Dispose();
        }
    }

    public class SqliteDataReader : IDisposable
    {
        readonly Microsoft.Data.Sqlite.SqliteDataReader _inner;

        internal SqliteDataReader(Microsoft.Data.Sqlite.SqliteDataReader inner)
        {
            _inner = inner;
        }

        public bool Read()
        {
            return _inner.Read();
        }

        public float GetFloat(int i)
        {
            return _inner.GetFloat(i);
        }

        public int GetInt32(int i)
        {
            return _inner.GetInt32(i);
        }

        public bool GetBoolean(int i)
        {
            return _inner.GetBoolean(i);
        }

        public string GetString(int i)
        {
            return _inner.GetString(i);
        }

        public object GetValue(int i)
        {
            return _inner.GetValue(i);
        }

        public void Dispose()
        {
            _inner.Dispose();
        }
    }
}
