/*
 * Drives MessageLogSummaryControl. Its dataGridView2 shows the account balance row and its
 * dataGridView1 shows sends per number. The seed gives the test account three 80-character
 * messages, two parts each, on 1–3 December. It also gives one success and one failure on 5
 * December, and one message on 30 November. One more row goes to another account.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Dorvitec.Sms.Forms;
using Dorvitec.Sms.Stubs;
using Dorvitec.TIDataAccess;
using Xunit;

namespace Dorvitec.Sms.Tests {
    public class SummaryTests : ScreenTest {
        private readonly MessageLogSummaryControl screen;

        public SummaryTests() {
            Insert("Customer", "C01", "东门店");
            Insert("CustomerVip", "V001", "C01");
            for (int day = 1; day <= 3; day++) {
                Send("13800000001", "V001", "2026-12-0" + day + " 10:00:00", new string('短', 80), true, account);
            }
            Send("13800000002", "V002", "2026-12-05 10:00:00", "你好", true, account);
            Send("13800000002", "V002", "2026-12-05 11:00:00", "你好", false, account);
            Send("13800000003", "V003", "2026-11-30 23:59:59", "你好", true, account);
            Send("13800000001", "V001", "2026-12-02 10:00:00", "你好", true, "shop02");
            screen = Open<MessageLogSummaryControl>();
        }

        private void Send(string tel, string vip, string occurTime, string content, bool succeed, string smsAccount) {
            // Values are positional in the table's column order; only VIP, number, time, content,
            // Succeed and account vary here.
            Insert("Sms_Log", vip, "", null, "", tel, "张三", occurTime, content, succeed, "", smsAccount);
        }

        private string Balance() {
            return string.Join(",", Grid(screen, "dataGridView2").Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));
        }

        private static string Headers(DataGridView grid) {
            return string.Join(",", grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
        }

        [Fact]
        public void OpensWithEmptyGridsUnderChineseHeaders() {
            DataGridView balance = Field<DataGridView>(screen, "dataGridView2");
            DataGridView detail = Field<DataGridView>(screen, "dataGridView1");
            Assert.Equal("账号余额,当前短信价格,已发短信条数,剩余短信条数", Headers(balance));
            Assert.Equal("手机号码,VIP编号,VIP姓名,发卡店铺,店铺简称,开始日期,截止日期,发送条数,扣款条数(每条70个字)", Headers(detail));
            Assert.Equal(0, balance.Rows.Count + detail.Rows.Count);
        }

        [Fact]
        public void QueryShowsBalanceCountsPerNumberAndCost() {
            // "V00" matches every seeded VIP, and the begin date drops the 30 November row. Number
            // …01 sent 3 messages billing 6, and its customer comes through V001. Number …02
            // counts only its successful send, and V002 has no customer row. The cost is the 7
            // billed parts at the shown price of 0.05, which is 0.35.
            Field<TextBox>(screen, "txtVip").Text = "V00";
            DateTimePicker begin = Field<DateTimePicker>(screen, "beginDate");
            begin.Checked = true;
            begin.Value = new DateTime(2026, 12, 1, 15, 0, 0);
            Click(screen, "btnQuery");
            Assert.Empty(messages);
            Assert.Equal("50元,0.05元,5条,1000条", Balance());
            Assert.Equal("13800000001:东门店:2026-12-01:3:6,13800000002::2026-12-01:1:1", string.Join(",",
                Grid(screen, "dataGridView1").Rows.Cast<DataRow>().Select(r => string.Join(":", r["Tel"], r["CustomerName"], r["BeginDate"], r["SendedCount"], r["FactCount"]))));
            Assert.Equal("共查询到4条信息,实际扣款7条(每条70字),当前短信价格为0.05,短信消费金额为0.35元.", Field<TextBox>(screen, "txtSummary").Text);
        }

        [Fact]
        public void AllAccountsBoxAndOperatorFilterDecideTheDetailRows() {
            // Ticking the box adds the other account's rows: …01 rises to 4 and …02 to 2, and …03
            // shows with no begin date. The operator filter then leaves only the added row.
            Insert("Sms_Log", "V002", "", null, "", "13800000002", "李四", "2026-12-06 10:00:00", "你好", true, "", "shop02");
            Field<CheckBox>(screen, "cbNotFilterAccount").Checked = true;
            Click(screen, "btnQuery");
            Assert.Equal("13800000001:4,13800000002:2,13800000003:1", Counts());
            Field<TextBox>(screen, "txtOperator").Text = "李";
            Click(screen, "btnQuery");
            Assert.Equal("13800000002:1", Counts());
        }

        private string Counts() {
            return string.Join(",", Grid(screen, "dataGridView1").Rows.Cast<DataRow>().Select(r => r["Tel"] + ":" + r["SendedCount"]));
        }

        [Theory]
        [InlineData(1, "49.975元,0.05元,5条,1000条")]
        [InlineData(3, "49.925元,0.05元,5条,998条")]
        public void BalanceRowCountsAtConfiguredPriceRoundingHalfToEven(int parts, string balance) {
            SmsGateway gateway = new SmsGateway(account, "");
            for (int i = 0; i < parts; i++) {
                gateway.SendMessage("13800000009", "你好", "");
            }
            Click(screen, "btnQuery");
            Assert.Equal(balance, Balance());
        }

        [Fact]
        public void ProviderWithoutClassShowsErrorInsteadOfResult() {
            // With no SmsProvider row, Utils.NewSms throws with the configured provider id. The
            // test expects that message alone and an empty balance grid.
            DataAccessStruct.CommandStruct cs = new DataAccessStruct.CommandStruct();
            cs.CommandText = "DELETE FROM SmsProvider";
            da.ExecuteNonQuery(cs);
            Click(screen, "btnQuery");
            Assert.Equal(new[] { "短信服务商1未设置" }, messages);
            Assert.Equal("", Balance());
        }
    }
}
