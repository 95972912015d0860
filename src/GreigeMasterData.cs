/*
 * Loads greige data for one article, variant and colour. It first runs the inherited finish load,
 * then pulls six OBVEZO tables keyed by the full triple or by article and variant alone. The list
 * helpers return every WAFARBEN row of an article variant under the aliases the caller chooses,
 * for colour or finish choices. When LoadTableStructure runs first, tables with no matching rows
 * are still present with their columns.
 */
namespace WPFExcelReport
{
    using System;
    using System.Data;
    using System.Data.OracleClient;
    using ReflectionStudio.Core.Events;

    /// <summary>
    /// 坯布
    /// </summary>
    public class GreigeMasterData : FinishMasterData
    {
        /// <summary>
        /// Assigns the inherited connection fields directly; this constructor sets no DicGlobalPara
        /// or exAgent itself.
        /// </summary>
        public GreigeMasterData(OracleConnection OracleDB, ObvezoReptServBLClient proxy, string UserID)
        {
            this.OracleDB = OracleDB;
            this.proxy = proxy;
            this.UserID = UserID;
        }

        /// <summary>
        /// 坯布颜色
        /// </summary>
        public DataTable GetGreigeColorWay(DataTable dtTarget, DataRow dwWAFARBEN)
        {
            return GetGreigeList(dtTarget, dwWAFARBEN, "WAFZUSATZ as ArtColor,WAFBEZ as ColorDes");
        }

        /// <summary>
        /// 坯布后整理
        /// </summary>
        public DataTable GetGreigeFinish(DataTable dtTarget, DataRow dwWAFARBEN)
        {
            return GetGreigeList(dtTarget, dwWAFARBEN, "WAFZUSATZ as ArtFin,WAFBEZ as FinishDes");
        }

        /// <summary>
        /// 品种的WAFARBEN各行，放进以目标表命名的新表，目标表不变
        /// </summary>
        DataTable GetGreigeList(DataTable dtTarget, DataRow dwWAFARBEN, string Columns)
        {
            // This empty table has no columns and carries the target's name. It is returned when
            // the query fails or brings back no table.
            DataTable dtResult = new DataTable(dtTarget.TableName);
            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                // Only WAFART and WAFVAR are bound, so every colour or finish row of the variant
                // comes back; A1001/01 gives two rows in the tests.
                orlReadCommand.CommandText = "SELECT WAFART as ArtNum, WAFVAR as ArtVar," + Columns + " FROM OBVEZO.WAFARBEN WHERE WAFART = :ArticleNum AND WAFVAR=:ArticleVar";
                orlReadCommand.Parameters.Add("ArticleNum", OracleType.NVarChar).Value = dwWAFARBEN["WAFART"].ToString();
                orlReadCommand.Parameters.Add("ArticleVar", OracleType.NVarChar).Value = dwWAFARBEN["WAFVAR"].ToString();
                dsResult = Connect2Proxy(orlReadCommand);
                if (dsResult.Tables.Count > 0)
                {
                    // The result is the proxy's own table. dtTarget is never modified; only its
                    // name is used.
                    dtResult = dsResult.Tables[0];
                    dtResult.TableName = dtTarget.TableName;
                }
            }
            catch (Exception err)
            {
                Tracer.Error(err.StackTrace, err);
            }
            return dtResult;
        }

        public override DataSet LoadTableStructure(DataSet dsTarget)
        {
            return LoadTableStructure(dsTarget, "WASTAMM", "WAFARBEN", "WASTKE", "BASTKE", "WASTGA", "WTGEW", "WASTPASS");
        }

        /// <summary>
        /// 生成坯布数据
        /// </summary>
        public DataSet BuildGreigeMasterData(DataSet dsTarget, DataRow dwWAFARBEN)
        {
            object ArticleNum = dwWAFARBEN["WAFART"];
            object ArticleVar = dwWAFARBEN["WAFVAR"];
            object Color = dwWAFARBEN["WAFZUSATZ"];
            // The finish data is loaded first, from the same row.
            dsTarget = GetFinishMaster(dsTarget, dwWAFARBEN);
            // Colour values are passed as read, without GB2312 conversion or trimming, so any
            // padding must match the stored values.
            dsTarget = LoadByKey(dsTarget, "WAFARBEN", new[] { "WAFART", "WAFVAR", "WAFZUSATZ" }, ArticleNum, ArticleVar, Color);
            dsTarget = LoadByKey(dsTarget, "WASTKE", new[] { "WAKART", "WAKVAR", "WAKFARBE" }, ArticleNum, ArticleVar, Color);
            dsTarget = LoadByKey(dsTarget, "BASTKE", new[] { "BAKART", "BAKVAR", "BAKFARBE" }, ArticleNum, ArticleVar, Color);
            dsTarget = LoadByKey(dsTarget, "WASTGA", new[] { "WAGART", "WAGVAR", "WAGFARBE" }, ArticleNum, ArticleVar, Color);
            // WTGEW and WASTPASS are keyed by article and variant only; colour is ignored for
            // them.
            dsTarget = LoadByKey(dsTarget, "WTGEW", new[] { "WTGART", "WTGVAR" }, ArticleNum, ArticleVar);
            dsTarget = LoadByKey(dsTarget, "WASTPASS", new[] { "WSPART", "WSPVAR" }, ArticleNum, ArticleVar);
            return dsTarget;
        }
    }
}
