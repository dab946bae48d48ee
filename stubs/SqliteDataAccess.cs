// Stand-in for the ERP's SQL Server data access, which can't be had here: an IDataAccess over a
// SQLite file through Mono.Data.Sqlite. It runs the module's T-SQL as it is, rewriting only the
// T-SQL forms that those statements use and SQLite lacks, and gives a column cast to BIT as a
// Boolean, as SQL Server does.
using System;
using System.Data;
using System.Text.RegularExpressions;
using Dorvitec.TIDataAccess;
using Mono.Data.Sqlite;

namespace Dorvitec.Sms.Stubs {
    public class SqliteDataAccess : IDataAccess {
        private readonly string connectionString;

        public SqliteDataAccess(string fileName) {
            connectionString = "Data Source=" + fileName;
        }

        /// <summary>
        /// SQLite takes the type from the value that the caller sets.
        /// </summary>
        public IDataParameter AddParameter(string name, DataAccessStruct.DataType type) {
            return new SqliteParameter(name);
        }

        public DataTable ExecuteQueryDataTable(string sql) {
            DataAccessStruct.CommandStruct command = new DataAccessStruct.CommandStruct();
            command.CommandText = sql;
            return ExecuteQueryDataTable(command);
        }

        public DataTable ExecuteQueryDataTable(DataAccessStruct.CommandStruct command) {
            return Run(command, sqlCommand => {
                DataTable table = new DataTable();
                // SQL Server gives a column cast to BIT as a Boolean; SQLite would give Int64.
                foreach (Match bit in Regex.Matches(command.CommandText, @"CAST\([^)]* AS BIT\) (\w+)", RegexOptions.IgnoreCase)) {
                    table.Columns.Add(bit.Groups[1].Value, typeof(bool));
                }
                new SqliteDataAdapter(sqlCommand).Fill(table);
                return table;
            });
        }

        public object ExecuteScalar(DataAccessStruct.CommandStruct command) {
            return Run(command, sqlCommand => sqlCommand.ExecuteScalar());
        }

        public int ExecuteNonQuery(DataAccessStruct.CommandStruct command) {
            return Run(command, sqlCommand => sqlCommand.ExecuteNonQuery());
        }

        private T Run<T>(DataAccessStruct.CommandStruct command, Func<SqliteCommand, T> action) {
            using (SqliteConnection connection = new SqliteConnection(connectionString)) {
                connection.Open();
                SqliteCommand sqlCommand = connection.CreateCommand();
                sqlCommand.CommandText = ToSqlite(command.CommandText);
                if (command.Parameters != null) {
                    foreach (IDataParameter parameter in command.Parameters) {
                        sqlCommand.Parameters.Add(parameter);
                    }
                }
                return action(sqlCommand);
            }
        }

        /// <summary>
        /// '%'+@x+'%', ISNULL, LEN, NVARCHAR(MAX) and DATEDIFF(DAY,a,b) (whole days from a to b)
        /// in SQLite's words.
        /// </summary>
        private static string ToSqlite(string sql) {
            sql = sql.Replace("'%'+", "'%'||").Replace("+'%'", "||'%'")
                .Replace("ISNULL(", "IFNULL(").Replace("NVARCHAR(MAX)", "TEXT");
            sql = Regex.Replace(sql, @"\bLEN\(", "LENGTH(");
            return Regex.Replace(sql, @"DATEDIFF\(DAY,([^,]+),([^)]+)\)", "CAST(julianday(date($2))-julianday(date($1)) AS INTEGER)");
        }
    }
}
