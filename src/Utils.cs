using System;
using System.Data;
using Dorvitec.TIDataAccess;

namespace Dorvitec.Sms.Forms {
    public static class Utils {
        /// <summary>
        /// The text of a database value; null and DBNull give "".
        /// </summary>
        public static string ParseString(object value) {
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }

        /// <summary>
        /// Creates the SMS client of the provider: its class name is read from table SmsProvider.
        /// </summary>
        public static ISms NewSms(IDataAccess da, int providerId, string account, string password, bool throwOnError) {
            DataAccessStruct.CommandStruct cs = new DataAccessStruct.CommandStruct();
            cs.CommandText = "SELECT ClassName FROM SmsProvider WHERE ProviderID=@ProviderID";
            cs.CommandType = CommandType.Text;
            cs.Parameters = new IDataParameter[1];
            cs.Parameters[0] = da.AddParameter("@ProviderID", DataAccessStruct.DataType.VarChar);
            cs.Parameters[0].Value = providerId;
            string className = ParseString(da.ExecuteScalar(cs));
            if (className.Length == 0) {
                throw new InvalidOperationException("短信服务商" + providerId + "未设置");
            }
            return (ISms)Activator.CreateInstance(Type.GetType(className, throwOnError), account, password);
        }
    }

    /// <summary>
    /// The client of an SMS provider's gateway.
    /// </summary>
    public interface ISms {
        /// <summary>
        /// Sends one message; throws with the provider's message when it is refused.
        /// </summary>
        void SendMessage(string tel, string content, string sendTime);

        UserInfo GetUserInfo();
    }

    /// <summary>
    /// The account as the provider reports it: price per message, fee left and messages left.
    /// </summary>
    public class UserInfo {
        public decimal Price { get; set; }
        public decimal RemainFee { get; set; }
        public decimal Riches { get; set; }
    }
}
