/*
 * Records one message attempt as a row of Sms_Log. WriteMsgLog builds a parameterised INSERT from
 * the fields of an SmsLog and runs it on the given IDataAccess. Parameter creates and fills each
 * parameter. The time written is taken at the call, not from the log object.
 */
using System;
using System.Data;
using Dorvitec.TIDataAccess;

namespace Dorvitec.Sms.Utils {
    /// <summary>
    /// One sent message, as written to Sms_Log.
    /// </summary>
    public class SmsLog {
        /// <summary>
        /// Written to the Operator column; every other field goes to the column of like name, and
        /// none is checked or trimmed here.
        /// </summary>
        public string user;
        public string tel;
        public string vip;
        public string vipName;
        public string msg;
        public bool succeed;
        public string smsType;
        public string account;
        public string status;

        public static void WriteMsgLog(IDataAccess da, SmsLog log) {
            DataAccessStruct.CommandStruct cs = new DataAccessStruct.CommandStruct();
            // The square brackets quote Status and Account as identifiers, which both SQL Server
            // and SQLite accept.
            cs.CommandText = "INSERT INTO Sms_Log (Vip,VipName,SmsType,Tel,Operator,OccurTime,MsgContent,Succeed,[Status],[Account]) "
                + "VALUES (@Vip,@VipName,@SmsType,@Tel,@Operator,@OccurTime,@MsgContent,@Succeed,@Status,@Account)";
            cs.CommandType = CommandType.Text;
            cs.Parameters = new IDataParameter[] {
                Parameter(da, "@Vip", DataAccessStruct.DataType.VarChar, log.vip),
                Parameter(da, "@VipName", DataAccessStruct.DataType.VarChar, log.vipName),
                Parameter(da, "@SmsType", DataAccessStruct.DataType.VarChar, log.smsType),
                Parameter(da, "@Tel", DataAccessStruct.DataType.VarChar, log.tel),
                Parameter(da, "@Operator", DataAccessStruct.DataType.VarChar, log.user),
                Parameter(da, "@OccurTime", DataAccessStruct.DataType.TDateTime, DateTime.Now),
                Parameter(da, "@MsgContent", DataAccessStruct.DataType.VarChar, log.msg),
                Parameter(da, "@Succeed", DataAccessStruct.DataType.Bit, log.succeed),
                Parameter(da, "@Status", DataAccessStruct.DataType.VarChar, log.status),
                Parameter(da, "@Account", DataAccessStruct.DataType.VarChar, log.account)
            };
            // Nothing is caught here, so a failing insert reaches the caller and no row is
            // written.
            da.ExecuteNonQuery(cs);
        }

        /// <summary>
        /// The interface has the access layer create the parameter and the caller set its Value
        /// afterwards, as the helper does for every column.
        /// </summary>
        private static IDataParameter Parameter(IDataAccess da, string name, DataAccessStruct.DataType type, object value) {
            IDataParameter parameter = da.AddParameter(name, type);
            parameter.Value = value;
            return parameter;
        }
    }
}
