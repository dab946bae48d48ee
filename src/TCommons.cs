using System;
using System.Data;
using System.IO;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Dorvitec.TCommons {
    public static class TSecurity {
        /// <summary>
        /// Settings keep passwords as Base64 of their UTF-8 text.
        /// </summary>
        public static string Decode(string text) {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
    }

    /// <summary>
    /// Writes a DataTable to a file: a header row of the column names, then one row per data row.
    /// </summary>
    public class ExportData {
        public enum enumExportType {
            ExportExcel
        }

        public enumExportType ExportType;
        public DataTable DataSource;

        public void Export(string fileName) {
            HSSFWorkbook workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet();
            IRow header = sheet.CreateRow(0);
            for (int c = 0; c < DataSource.Columns.Count; c++) {
                header.CreateCell(c).SetCellValue(DataSource.Columns[c].ColumnName);
            }
            for (int r = 0; r < DataSource.Rows.Count; r++) {
                IRow row = sheet.CreateRow(r + 1);
                for (int c = 0; c < DataSource.Columns.Count; c++) {
                    row.CreateCell(c).SetCellValue(DataSource.Rows[r][c].ToString());
                }
            }
            using (FileStream stream = new FileStream(fileName, FileMode.Create)) {
                workbook.Write(stream);
            }
        }
    }
}
