/*
 * Loads the rows of one pattern table, whose table name, key column and key value all come from
 * the given row, and can add the six pattern tables empty.
 */
namespace WPFExcelReport
{
    using System.Data;

    /// <summary>
    /// 花型
    /// </summary>
    public class PatternMasterData : BaseFunction
    {
        public override DataSet LoadTableStructure(DataSet dsTarget)
        {
            return LoadTableStructure(dsTarget, "WTSAER", "WTLEIST", "SDDAT", "WTEINZ", "WTSCHUSS", "WTPASS");
        }

        /// <summary>
        /// 按花型行读取花型表
        /// </summary>
        public DataSet BuildPatternMasterData(DataSet dsTarget, DataRow drPattern)
        {
            // Only one key column is used; other columns of the row, such as a type, are not read.
            return LoadByKey(dsTarget, drPattern["PatternTable"].ToString(), new[] { drPattern["PatternKeyName"].ToString() }, drPattern["PatternKey"]);
        }
    }
}
