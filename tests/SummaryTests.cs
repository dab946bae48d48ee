using System.Linq;
using System.Windows.Forms;
using Dorvitec.Sms.Forms;
using Xunit;

namespace Dorvitec.Sms.Tests {
    public class SummaryTests : ScreenTest {
        private readonly MessageLogSummaryControl screen;

        public SummaryTests() {
            screen = Open<MessageLogSummaryControl>();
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
    }
}
