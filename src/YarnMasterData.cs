/*
 * Loads a yarn's GSDAT, GSCOLOR and GASTGA rows from one GSCOLOR-shaped row. GSDAT ends up with a
 * row for every yarn requested, because a placeholder holding only article and variant is added
 * when the database has none. YarnExist works on either GSDAT or GSCOLOR by choosing column names
 * from the table's columns.
 */
namespace WPFExcelReport
{
    using System.Data;

    /// <summary>
    /// 纱
    /// </summary>
    public class YarnMasterData : BaseFunction
    {
        public override DataSet LoadTableStructure(DataSet dsTarget)
        {
            return LoadTableStructure(dsTarget, "GSDAT", "GSCOLOR", "GASTGA");
        }

        /// <summary>
        /// 表中是否已有这个纱（GSDAT或GSCOLOR的列）
        /// </summary>
        public bool YarnExist(DataTable dt, string Art, string Var)
        {
            // When GSART is absent, the GSCOLOR names are used; a table with neither makes the row
            // lookup throw.
            string ArtColumn = dt.Columns.Contains("GSART") ? "GSART" : "GSCART";
            string VarColumn = dt.Columns.Contains("GSVAR") ? "GSVAR" : "GSCVAR";
            foreach (DataRow dr in dt.Rows)
            {
                // The match is exact, with no trimming.
                if (dr[ArtColumn].ToString() == Art && dr[VarColumn].ToString() == Var)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 生成纱数据；数据库没有的纱也在GSDAT留下一行，读纱的循环才会结束
        /// </summary>
        public DataSet BuildYarnMasterData(DataSet dsTarget, DataRow drGSCOLOR)
        {
            string YarnArt = drGSCOLOR["GSCART"].ToString();
            string YarnVar = drGSCOLOR["GSCVAR"].ToString();
            string YarnColor = ConvertGB2312To8859P1(drGSCOLOR["GSCFARBE"].ToString());
            dsTarget = LoadByKey(dsTarget, "GSDAT", new[] { "GSART", "GSVAR" }, YarnArt, YarnVar);
            dsTarget = LoadByKey(dsTarget, "GSCOLOR", new[] { "GSCART", "GSCVAR", "GSCFARBE" }, YarnArt, YarnVar, YarnColor);
            dsTarget = LoadByKey(dsTarget, "GASTGA", new[] { "GAGART", "GAGVAR" }, YarnArt, YarnVar);
            // GSDAT must exist by now, from the structure step or a load; otherwise this throws,
            // and nothing here catches it.
            if (!YarnExist(dsTarget.Tables["GSDAT"], YarnArt, YarnVar))
            {
                DataRow drGSDAT = dsTarget.Tables["GSDAT"].Rows.Add();
                drGSDAT["GSART"] = YarnArt;
                drGSDAT["GSVAR"] = YarnVar;
            }
            return dsTarget;
        }
    }
}
