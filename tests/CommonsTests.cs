using System;
using System.Data;
using System.IO;
using Dorvitec.Sms.Forms;
using Dorvitec.Sms.Settings;
using Dorvitec.TCommons;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace Dorvitec.Sms.Tests {
    public class CommonsTests {
        [Fact]
        public void ExportWritesWorkbookWithHeadersAndValues() {
            DataTable table = new DataTable();
            table.Columns.Add("手机号码", typeof(string));
            table.Columns.Add("扣款条数", typeof(long));
            table.Rows.Add("13800000001", 2L);
            string file = Path.GetTempFileName();
            ExportData exporter = new ExportData();
            exporter.DataSource = table;
            exporter.Export(file);
            using (FileStream stream = File.OpenRead(file)) {
                ISheet sheet = new HSSFWorkbook(stream).GetSheetAt(0);
                Assert.Equal("手机号码", sheet.GetRow(0).GetCell(0).StringCellValue);
                Assert.Equal("扣款条数", sheet.GetRow(0).GetCell(1).StringCellValue);
                Assert.Equal("13800000001", sheet.GetRow(1).GetCell(0).StringCellValue);
                Assert.Equal("2", sheet.GetRow(1).GetCell(1).StringCellValue);
                Assert.Equal(1, sheet.LastRowNum);
            }
            File.Delete(file);
        }

        [Fact]
        public void DecodeReadsBase64OfUtf8() {
            Assert.Equal("secret", TSecurity.Decode(AccountSettings.SmsPassword));
            Assert.Equal("短信", TSecurity.Decode("55+t5L+h"));
        }

        [Fact]
        public void ParseStringGivesEmptyForNullAndDbNull() {
            Assert.Equal("", Forms.Utils.ParseString(DBNull.Value));
            Assert.Equal("", Forms.Utils.ParseString(null));
            Assert.Equal("5", Forms.Utils.ParseString(5));
        }
    }
}
