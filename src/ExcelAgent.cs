/*
 * Writes a set of named sheets to one workbook file and replaces any file already at that path.
 */
namespace WPFExcelReport
{
    using System.Collections.Generic;
    using MiniExcelLibs;

    /// <summary>
    /// Excel代理：把各工作表写入工作簿文件
    /// </summary>
    public class ExcelAgent
    {
        /// <summary>
        /// 工作表名 → DataTable，写入文件，已有的文件覆盖
        /// </summary>
        public void SaveAs(string FileName, Dictionary<string, object> Sheets)
        {
            MiniExcel.SaveAs(FileName, Sheets, overwriteFile: true);
        }
    }
}
