using System.Data;

namespace Dorvitec.TIDataAccess {
    /// <summary>
    /// Database access of the ERP.
    /// </summary>
    public interface IDataAccess {
        /// <summary>
        /// Creates a parameter of the given name and type; the caller sets its Value.
        /// </summary>
        IDataParameter AddParameter(string name, DataAccessStruct.DataType type);
        DataTable ExecuteQueryDataTable(string sql);
        DataTable ExecuteQueryDataTable(DataAccessStruct.CommandStruct command);
        object ExecuteScalar(DataAccessStruct.CommandStruct command);
        int ExecuteNonQuery(DataAccessStruct.CommandStruct command);
    }

    public class DataAccessStruct {
        public enum DataType {
            VarChar,
            String,
            TDateTime,
            Date,
            Bit
        }

        public class CommandStruct {
            public string CommandText;
            public CommandType CommandType = CommandType.Text;
            public IDataParameter[] Parameters;
        }
    }
}
