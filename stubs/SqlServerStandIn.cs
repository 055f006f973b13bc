// SQL Server stand-in: a DbProviderFactory whose connection, command and transaction wrap Mono.Data.Sqlite's
// and rewrite the T-SQL that LINQ to SQL and schema.sql send into SQLite's. It replaces SQL Server in tests and
// the example; the real deployment names System.Data.SqlClient in its config instead.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Stubs
{
    /// <summary>
    /// Only CreateConnection is overridden, so CreateCommand, CreateParameter and the rest keep the
    /// DbProviderFactory defaults, which return null. SqlClientFactory returns working objects from
    /// them.
    /// </summary>
    public sealed class SqlServerFactory : DbProviderFactory
    {
        public static readonly SqlServerFactory Instance = new SqlServerFactory();

        public override DbConnection CreateConnection() => new SqlServerConnection();
    }

    public class SqlServerConnection : DbConnection
    {
        internal readonly SqliteConnection Inner = new SqliteConnection();

        public override string ConnectionString { get => Inner.ConnectionString; set => Inner.ConnectionString = value; }
        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner.State;
        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName);
        public override void Close() => Inner.Close();
        public override void Open() => Inner.Open();
        /// <summary>
        /// The requested isolation level is ignored here, whereas SqlConnection.BeginTransaction
        /// applies it.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => new SqlServerTransaction(this, Inner.BeginTransaction());
        protected override DbCommand CreateDbCommand() => new SqlServerCommand { Connection = this };
    }

    public class SqlServerTransaction : DbTransaction
    {
        private readonly SqlServerConnection connection;
        internal readonly SqliteTransaction Inner;

        public SqlServerTransaction(SqlServerConnection connection, SqliteTransaction inner)
        {
            this.connection = connection;
            Inner = inner;
        }

        public override IsolationLevel IsolationLevel => Inner.IsolationLevel;
        protected override DbConnection DbConnection => connection;
        public override void Commit() => Inner.Commit();
        public override void Rollback() => Inner.Rollback();
    }

    public class SqlServerCommand : DbCommand
    {
        private readonly SqliteCommand inner = new SqliteCommand();
        private SqlServerConnection connection;
        private SqlServerTransaction transaction;

        private string commandText;

        public override string CommandText
        {
            get => commandText;
            set { commandText = value; inner.CommandText = ToSqlite(value); }
        }

        public override int CommandTimeout { get => inner.CommandTimeout; set => inner.CommandTimeout = value; }
        public override CommandType CommandType { get => inner.CommandType; set => inner.CommandType = value; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get => inner.UpdatedRowSource; set => inner.UpdatedRowSource = value; }
        protected override DbParameterCollection DbParameterCollection => inner.Parameters;

        protected override DbConnection DbConnection
        {
            get => connection;
            set { connection = (SqlServerConnection)value; inner.Connection = connection?.Inner; }
        }

        protected override DbTransaction DbTransaction
        {
            get => transaction;
            set { transaction = (SqlServerTransaction)value; inner.Transaction = transaction?.Inner; }
        }

        public override void Cancel() => inner.Cancel();
        public override void Prepare() => inner.Prepare();
        protected override DbParameter CreateDbParameter() => inner.CreateParameter();

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => inner.ExecuteReader(behavior);
        public override int ExecuteNonQuery() => inner.ExecuteNonQuery();
        public override object ExecuteScalar() => inner.ExecuteScalar();

        /// <summary>
        /// SqlClient sends command text to SQL Server unchanged. This stub rewrites it for SQLite
        /// each time CommandText is set, yet the getter still returns the original text. For
        /// example, SELECT TOP (1) x FROM t becomes SELECT x FROM t LIMIT 1.
        /// </summary>
        public static string ToSqlite(string sql)
        {
            sql = Regex.Replace(sql, @"SELECT CONVERT\(\w+,\s*SCOPE_IDENTITY\(\)\)", "; SELECT last_insert_rowid()");
            sql = Regex.Replace(sql, @"\w*INT IDENTITY\(1,\s*1\) NOT NULL PRIMARY KEY", "INTEGER PRIMARY KEY AUTOINCREMENT");
            sql = Regex.Replace(sql, @"\] NVARCHAR\(\w+\)", "$0 COLLATE NOCASE");
            sql = Regex.Replace(sql, @"\(MAX\)", "");
            sql = Regex.Replace(sql, @"\bN'", "'");
            int start;
            while ((start = sql.LastIndexOf("CONVERT(DATE,")) >= 0)
            {
                int end = ScopeEnd(sql, start + 8);
                sql = sql.Substring(0, start) + "datetime(date(" + sql.Substring(start + 13, end - start - 13).Trim() + "))" + sql.Substring(end + 1);
            }
            while ((start = sql.LastIndexOf("SELECT TOP (")) >= 0)
            {
                int countEnd = ScopeEnd(sql, start + 12);
                string count = sql.Substring(start + 12, countEnd - start - 12);
                sql = sql.Remove(start + 7, countEnd - start - 5);
                int end = ScopeEnd(sql, start + 7);
                sql = sql.Insert(end, " LIMIT " + count);
            }
            return sql;
        }

        // Index of the ')' that closes the scope open at from, or of the end of the statement.
        private static int ScopeEnd(string sql, int from)
        {
            int depth = 0;
            for (int i = from; i < sql.Length; i++)
            {
                if (sql[i] == '(') depth++;
                else if (sql[i] == ')' && depth-- == 0) return i;
                else if (sql[i] == ';' && depth == 0) return i;
            }
            return sql.Length;
        }
    }
}
