using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dorvitec.Sms.Forms;
using Dorvitec.Sms.Stubs;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace Dorvitec.Sms.Tests {
    public class LogTests : ScreenTest {
        private readonly MessageLogControl screen;

        /// <summary>
        /// The five log rows each cover one case. Rows 1 and 2 are 70 and 71 characters long, which
        /// bill one and two parts. Row 3 has a null type and a null Succeed. Row 4 has an empty
        /// type and falls one second before December. Row 5 belongs to another account and should
        /// never appear.
        /// </summary>
        public LogTests() {
            Insert("Customer", "C01", "东门店");
            Insert("Customer", "C02", "西门店");
            Insert("CustomerVip", "V001", "C01");
            Insert("CustomerVip", "V002", "C02");
            Insert("CustomerVip", "V003", "C01");
            Insert("DictSmsType", "生日");
            Insert("DictSmsType", "促销");
            Log("1", "V001", "王芳", "生日", "张三", "2026-12-01 08:00:00", new string('短', 70), true, account);
            Log("2", "V002", "李明", "促销", "李四", "2026-12-02 23:59:00", new string('短', 71), false, account);
            Log("3", "V001", "王芳", null, "张三", "2026-12-03 00:00:00", "你好", null, account);
            Log("4", "V003", "赵六", "", "张三", "2026-11-30 23:59:59", "你好", true, account);
            Log("5", "V001", "王芳", "生日", "张三", "2026-12-02 10:00:00", "你好", true, "shop02");
            screen = Open<MessageLogControl>();
        }

        private void Log(string n, string vip, string vipName, string smsType, string user, string occurTime, string content, bool? succeed, string account) {
            Insert("Sms_Log", vip, vipName, "C02", smsType, "1380000000" + n, user, occurTime, content, succeed, succeed == true ? "发送成功" : "号码错误", account);
        }

        /// <summary>
        /// FindStringExact matches whole entries, so "" selects the blank entry, which the type
        /// list starts with.
        /// </summary>
        private void Filter(bool successed, bool error, string smsType, string begin, string end) {
            Field<CheckBox>(screen, "cbSuccessed").Checked = successed;
            Field<CheckBox>(screen, "cbError").Checked = error;
            ComboBox types = Field<ComboBox>(screen, "cbSmsType");
            types.SelectedIndex = types.FindStringExact(smsType);
            SetDate("beginDate", begin);
            SetDate("endDate", end);
        }

        private void SetDate(string name, string day) {
            DateTimePicker picker = Field<DateTimePicker>(screen, name);
            picker.Checked = day != null;
            if (day != null) {
                // The time is set to 15:00. The expected rows still include row 2 at 23:59 and
                // exclude row 4 at 23:59:59 the day before, so the screen must compare whole days.
                picker.Value = DateTime.Parse(day).AddHours(15);
            }
        }

        private string Tels() {
            // Substring(10) keeps what follows the ten-digit prefix: 13800000003 gives "3" and the
            // ten-digit number gives "".
            return string.Join(",", Grid(screen, "dataGridView1").Rows.Cast<DataRow>().Select(r => r["Tel"].ToString().Substring(10)));
        }

        [Fact]
        public void OpensWithEmptyGridAndSortedTypeList() {
            DataGridView grid = Field<DataGridView>(screen, "dataGridView1");
            Assert.Equal(0, grid.Rows.Count);
            Assert.Equal("VIP编号", grid.Columns["Vip"].HeaderText);
            Assert.Equal("扣款条数(每条70个字)", grid.Columns["FactCount"].HeaderText);
            ComboBox types = Field<ComboBox>(screen, "cbSmsType");
            Assert.Equal(new[] { "", "<空>", "促销", "生日" }, types.Items.Cast<DataRowView>().Select(r => r["SmsType"].ToString()));
        }

        [Fact]
        public void QueryAppliesSeveralFiltersAndSummarises() {
            Field<TextBox>(screen, "txtVipName").Text = "王";
            Field<TextBox>(screen, "txtOperator").Text = "张";
            Field<TextBox>(screen, "txtCustomer").Text = "C01";
            Field<TextBox>(screen, "txtTel").Text = "13800";
            Filter(true, true, "", "2026-12-01", "2026-12-03");
            Click(screen, "btnQuery");
            Assert.Empty(messages);
            Assert.Equal("3,1", Tels());
            Assert.Equal("共查询到2条信息,其中发送成功信息为1条,发送失败信息为1条.实际扣款(每条70字)为1条.发送成功率50%.",
                Field<TextBox>(screen, "txtSummary").Text);
            DataGridView grid = Field<DataGridView>(screen, "dataGridView1");
            grid.Refresh();
            Assert.Equal(Color.Pink, grid.Rows[0].DefaultCellStyle.BackColor);
            Assert.NotEqual(Color.Pink, grid.Rows[1].DefaultCellStyle.BackColor);
        }

        [Theory]
        [InlineData(false, true, "", null, null, "2,3")]
        [InlineData(true, false, "", null, null, "1,4")]
        [InlineData(true, true, "", null, null, "1,2,3,4")]
        [InlineData(false, false, "", null, null, "1,2,3,4")]
        [InlineData(true, true, "<空>", null, null, "3,4")]
        [InlineData(true, true, "生日", null, null, "1")]
        [InlineData(true, true, "", "2026-12-01", "2026-12-02", "1,2")]
        [InlineData(true, true, "", "2026-12-03", null, "3")]
        public void QueryRulesOfStatusTypeDayAndAccount(bool successed, bool error, string smsType, string begin, string end, string tels) {
            Filter(successed, error, smsType, begin, end);
            Click(screen, "btnQuery");
            // Sorted because these cases do not fix the grid's order.
            Assert.Equal(tels, string.Join(",", Tels().Split(',').OrderBy(t => t)));
        }

        [Fact]
        public void BilledPartsStepAtSeventyCharacters() {
            Filter(true, true, "", null, null);
            Click(screen, "btnQuery");
            DataRow[] rows = Grid(screen, "dataGridView1").Select("Tel IN ('13800000001','13800000002')", "Tel");
            Assert.Equal(new[] { 1L, 2L }, rows.Select(r => Convert.ToInt64(r["FactCount"])));
        }

        [Fact]
        public void ExportReplacesFileWithGridUnderChineseHeaders() {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");
            File.WriteAllText(file, "old");
            Click(screen, "btnQuery");
            Click(screen, "btnExport", file, "OK", "OK");
            Assert.Equal("导出成功", messages.Last());
            using (FileStream stream = File.OpenRead(file)) {
                ISheet sheet = new HSSFWorkbook(stream).GetSheetAt(0);
                IRow header = sheet.GetRow(0);
                Assert.Equal(16, header.LastCellNum);
                Assert.Equal("Vip编号", header.GetCell(0).StringCellValue);
                Assert.Equal("扣款条数_每条70个字", header.GetCell(15).StringCellValue);
                Assert.Equal("13800000003", sheet.GetRow(1).GetCell(5).StringCellValue);
                Assert.Equal(2, sheet.LastRowNum);
            }
            File.Delete(file);
        }

        [Fact]
        public void ResendSendsTickedRowsAndLogsEachAttempt() {
            Log("", "V002", "李明", "促销", "李四", "2026-12-04 09:00:00", "你好", false, account);
            Click(screen, "btnQuery");
            Assert.Empty(messages);
            Assert.IsType<DataGridViewCheckBoxColumn>(Field<DataGridView>(screen, "dataGridView1").Columns["Checked"]);
            DataTable grid = Grid(screen, "dataGridView1");
            grid.Select("Tel='13800000003'")[0]["Checked"] = false;
            // "Yes" answers the confirmation and "OK" closes the completion notice.
            Click(screen, "btnResend", "Yes", "OK");
            Assert.Equal(new[] { "是否要对选中的记录进行重新发送短信?", "短信发送完毕!" }, messages);
            Assert.Equal("1380000000:失败:手机号码错误:1380000000,13800000002:成功:发送成功,13800000003::",
                string.Join(",", grid.Select("", "Tel").Select(r => r["Tel"] + ":" + r["ResendSucceed"] + ":" + r["ResendStatus"])));
            DataTable log = da.ExecuteQueryDataTable("SELECT Tel,Operator,[Account],SmsType,Succeed,[Status] FROM Sms_Log ORDER BY OccurTime");
            Assert.Equal(8, log.Rows.Count);
            // A resend is logged under the operator set by Open while keeping the row's type. The
            // failure is logged with the gateway's message.
            Assert.Equal(new object[] { "13800000002", "张三", account, "促销", true, "发送成功" }, log.Rows[6].ItemArray);
            Assert.Equal(new object[] { "1380000000", "张三", account, "促销", false, "手机号码错误:1380000000" }, log.Rows[7].ItemArray);
            // The accepted resend is row 2's 71-character text, two parts, which takes the opening
            // 50 down to 49.95. The refused number throws before anything is charged.
            Assert.Equal(49.95m, new SmsGateway(account, "").GetUserInfo().RemainFee);
        }

        [Fact]
        public void ResendWithNothingTickedSendsNothing() {
            Click(screen, "btnQuery");
            foreach (DataRow row in Grid(screen, "dataGridView1").Rows) {
                row["Checked"] = false;
            }
            Click(screen, "btnResend", "Yes", "OK");
            Assert.Empty(messages);
            Assert.Equal(5, da.ExecuteQueryDataTable("SELECT Tel FROM Sms_Log").Rows.Count);
        }
    }
}
