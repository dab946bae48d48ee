using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dorvitec.Sms.Example;
using Dorvitec.TIDataAccess;
using Dorvitec.TInterface;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dorvitec.Sms.Tests {
    /// <summary>
    /// A screen as the example joins it: a new stand-in database, the SMS gateway stand-in at its
    /// opening balance, the module in a shown form. The modal dialogs that a click opens are
    /// answered in turn by a timer, and their texts kept.
    /// </summary>
    public abstract class ScreenTest : IDisposable {
        protected const string account = "shop01";
        protected readonly IDataAccess da;
        protected readonly List<string> messages = new List<string>();
        private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        private readonly Form form = new Form();
        private readonly Timer timer = new Timer();
        private readonly Queue<string> answers = new Queue<string>();

        protected ScreenTest() {
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SmsGateway-" + account + ".txt"));
            da = Program.OpenDatabase(file);
            timer.Interval = 100;
            timer.Tick += AnswerDialog;
        }

        protected T Open<T>() where T : Control, IMyModule, new() {
            T screen = new T();
            ShellApplication application = new ShellApplication();
            application.DataAccess = da;
            application.User = "张三";
            screen.MyApplication = application;
            screen.Dock = DockStyle.Fill;
            form.Controls.Add(screen);
            form.Show();
            return screen;
        }

        protected static T Field<T>(object owner, string name) {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Clicks a toolbar button; each answer is the text of a dialog's button to press, or a
        /// path to save to. A dialog without a fitting answer is closed.
        /// </summary>
        protected void Click(Control screen, string button, params string[] dialogAnswers) {
            messages.Clear();
            foreach (string answer in dialogAnswers) {
                answers.Enqueue(answer);
            }
            timer.Start();
            Field<ToolStripButton>(screen, button).PerformClick();
            timer.Stop();
        }

        private void AnswerDialog(object sender, EventArgs e) {
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
            if (dialog == null) {
                return;
            }
            FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            messages.Add(text == null ? dialog.Text : (string)text.GetValue(dialog));
            string answer = answers.Count == 0 ? "" : answers.Dequeue();
            if (Path.IsPathRooted(answer)) {
                dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = answer;
                answer = "Save";
            }
            Button button = dialog.Controls.OfType<Button>().FirstOrDefault(b => b.Text == answer);
            // Posted, so that a dialog that the press opens is answered by the next tick.
            dialog.BeginInvoke(button == null ? (Action)dialog.Close : button.PerformClick);
        }

        protected void Insert(string table, params object[] values) {
            DataAccessStruct.CommandStruct cs = new DataAccessStruct.CommandStruct();
            cs.CommandText = "INSERT INTO " + table + " VALUES (" + string.Join(",", values.Select((v, i) => "@p" + i)) + ")";
            cs.Parameters = values.Select((v, i) => {
                IDataParameter parameter = da.AddParameter("@p" + i, DataAccessStruct.DataType.VarChar);
                parameter.Value = v ?? DBNull.Value;
                return parameter;
            }).ToArray();
            da.ExecuteNonQuery(cs);
        }

        protected static DataTable Grid(Control screen, string name) {
            return (DataTable)Field<DataGridView>(screen, name).DataSource;
        }

        public void Dispose() {
            timer.Dispose();
            form.Dispose();
            File.Delete(file);
        }
    }
}
