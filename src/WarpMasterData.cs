/*
 * Loads warp data for one warp article, variant and colour into three tables, which
 * LoadTableStructure can add empty beforehand.
 */
namespace WPFExcelReport
{
    using System.Data;

    /// <summary>
    /// 轴
    /// </summary>
    public class WarpMasterData : BaseFunction
    {
        public override DataSet LoadTableStructure(DataSet dsTarget)
        {
            return LoadTableStructure(dsTarget, "BSFARB", "BSSATZ", "BASTGA");
        }

        /// <summary>
        /// 生成轴数据，颜色转回数据库的存法再查询
        /// </summary>
        public DataSet BuildWarpMasterData(DataSet dsTarget, DataRow drBSFARB)
        {
            object WarpArt = drBSFARB["BSFKART"];
            object WarpVar = drBSFARB["BSFKVAR"];
            // The row holds the readable colour, so it is converted back to the stored
            // byte-per-character form to match database values. Article and variant are used as
            // they are.
            string WarpColor = ConvertGB2312To8859P1(drBSFARB["BSFKFARBE"].ToString());
            dsTarget = LoadByKey(dsTarget, "BSFARB", new[] { "BSFKART", "BSFKVAR", "BSFKFARBE" }, WarpArt, WarpVar, WarpColor);
            dsTarget = LoadByKey(dsTarget, "BSSATZ", new[] { "BSSKART", "BSSKVAR", "BSSKFARBE" }, WarpArt, WarpVar, WarpColor);
            dsTarget = LoadByKey(dsTarget, "BASTGA", new[] { "BAGKART", "BAGKVAR", "BAGKFARBE" }, WarpArt, WarpVar, WarpColor);
            return dsTarget;
        }
    }
}
