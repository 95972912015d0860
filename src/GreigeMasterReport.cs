/*
 * Turns a loaded master data set into a workbook. Each table in ReportTables that exists in
 * dsSource and has rows becomes one sheet of the same name, added in the list's order. String
 * cells are converted from the stored form to readable Chinese and trimmed. The file name comes
 * from four DicGlobalPara entries, and the file is written only for DirectPrint. dsSource must be
 * assigned before WriteExcelReport; any exception is logged and not rethrown.
 */
namespace WPFExcelReport
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using ReflectionStudio.Core.Events;

    /// <summary>
    /// 坯布工艺表
    /// </summary>
    public class GreigeMasterReport : BaseFunction
    {
        public DataSet dsSource;

        /// <summary>
        /// 工艺表各表，按工艺的顺序
        /// </summary>
        static readonly string[] ReportTables = { "WASTAMM", "WAFARBEN", "WAFINISH", "WASTKE", "BASTKE", "BSFARB", "BSSATZ", "WASTGA", "BASTGA",
            "GSDAT", "GSCOLOR", "GASTGA", "WTGEW", "WASTPASS", "WTSAER", "WTLEIST", "SDDAT", "WTEINZ", "WTSCHUSS", "WTPASS" };

        public GreigeMasterReport(Dictionary<string, object> dicParamater)
            : base(dicParamater)
        {
        }

        /// <summary>
        /// 每个有数据的工艺表写一个工作表，文本转成可读的中文
        /// </summary>
        public void WriteExcelReport(string PrintType)
        {
            try
            {
                Dictionary<string, object> Sheets = new Dictionary<string, object>();
                foreach (string TableName in ReportTables)
                {
                    if (!dsSource.Tables.Contains(TableName) || dsSource.Tables[TableName].Rows.Count == 0)
                    {
                        continue;
                    }
                    // Working on a copy leaves dsSource in its stored form.
                    DataTable dtSheet = dsSource.Tables[TableName].Copy();
                    foreach (DataRow dr in dtSheet.Rows)
                    {
                        foreach (DataColumn dc in dtSheet.Columns)
                        {
                            if (dc.DataType == typeof(string))
                            {
                                // A DBNull cell in a string column becomes an empty string here.
                                dr[dc] = GetGB2312Value(dr, dc.ColumnName).Trim();
                            }
                        }
                    }
                    Sheets[TableName] = dtSheet;
                }
                // Each part is trimmed, and number and variant are joined without a separator.
                // A1001, 01, "RED       " and "F01       " give 工艺表_A100101_RED_F01.xlsx in the
                // current directory. A missing key throws and is logged.
                string FileName = "工艺表_" + DicGlobalPara["ArticleNum"].ToString().Trim() + DicGlobalPara["ArticleVar"].ToString().Trim()
                    + "_" + DicGlobalPara["ArticleColor"].ToString().Trim() + "_" + DicGlobalPara["ArticleFin"].ToString().Trim() + ".xlsx";
                // With any other print type, the sheets are built and then dropped.
                if (PrintType == "DirectPrint")
                {
                    exAgent.SaveAs(FileName, Sheets);
                }
            }
            catch (Exception err)
            {
                Tracer.Error(err.StackTrace, err);
            }
        }
    }
}
