using System.Configuration;
using System.Globalization;

namespace Dorvitec.Sms.Settings {
    /// <summary>
    /// The SMS account, read from the appSettings of the running program's config file.
    /// </summary>
    public static class AccountSettings {
        public static string SmsAccount {
            get { return ConfigurationManager.AppSettings["SmsAccount"]; }
        }

        /// <summary>
        /// Kept encoded; TSecurity.Decode gives the password.
        /// </summary>
        public static string SmsPassword {
            get { return ConfigurationManager.AppSettings["SmsPassword"]; }
        }

        public static int SmsProviderID {
            get { return int.Parse(ConfigurationManager.AppSettings["SmsProviderID"], CultureInfo.InvariantCulture); }
        }

        public static decimal SmsPrice {
            get { return decimal.Parse(ConfigurationManager.AppSettings["SmsPrice"], CultureInfo.InvariantCulture); }
        }
    }
}
