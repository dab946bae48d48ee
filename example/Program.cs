// The start: does the ERP shell's part and no more. It opens the stand-in of the ERP database
// named in App.config (made from src/schema.sql, with the SMS gateway stand-in registered under
// SmsProviderID, when the file does not exist yet), creates the module whose GUID is given
// (default: the SMS log), hands it the application and shows it in a window.
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dorvitec.Sms.Forms;
using Dorvitec.Sms.Settings;
using Dorvitec.Sms.Stubs;
using Dorvitec.TIDataAccess;
using Dorvitec.TInterface;

namespace Dorvitec.Sms.Example {
    public class ShellApplication : IMyApplication {
        public IDataAccess DataAccess { get; set; }
        public string User { get; set; }
    }

    public static class Program {
        [STAThread]
        public static void Main(string[] args) {
            string guid = args.Length > 0 ? args[0] : MessageLogControl.GUID;
            Type moduleType = typeof(MessageLogControl).Assembly.GetTypes()
                .First(t => typeof(IMyModule).IsAssignableFrom(t) && guid.Equals(t.GetField("GUID")?.GetValue(null)));
            ShellApplication application = new ShellApplication();
            application.DataAccess = OpenDatabase(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["Database"]));
            application.User = ConfigurationManager.AppSettings["User"];
            IMyModule module = (IMyModule)Activator.CreateInstance(moduleType);
            module.MyApplication = application;
            Form form = new Form();
            form.Text = moduleType.Name;
            form.Size = new System.Drawing.Size(800, 600);
            ((Control)module).Dock = DockStyle.Fill;
            form.Controls.Add((Control)module);
            Application.Run(form);
        }

        public static IDataAccess OpenDatabase(string fileName) {
            bool fresh = !File.Exists(fileName);
            SqliteDataAccess da = new SqliteDataAccess(fileName);
            if (fresh) {
                DataAccessStruct.CommandStruct cs = new DataAccessStruct.CommandStruct();
                cs.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"))
                    + "INSERT INTO SmsProvider (ProviderID,ClassName) VALUES (@ProviderID,@ClassName);";
                cs.Parameters = new IDataParameter[2];
                cs.Parameters[0] = da.AddParameter("@ProviderID", DataAccessStruct.DataType.VarChar);
                cs.Parameters[0].Value = AccountSettings.SmsProviderID;
                cs.Parameters[1] = da.AddParameter("@ClassName", DataAccessStruct.DataType.VarChar);
                cs.Parameters[1].Value = typeof(SmsGateway).FullName + ", " + typeof(SmsGateway).Assembly.GetName().Name;
                da.ExecuteNonQuery(cs);
            }
            return da;
        }
    }
}
