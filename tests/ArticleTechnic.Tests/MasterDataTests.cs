/*
 * Runs the master-data loaders and the report against the sample script, loaded once into a shared
 * client, and checks what each puts into its DataSet. Build<T> gives any parameterless
 * BaseFunction subclass the connection and client. KeyRow makes the one-row key tables the loaders
 * read, and Column flattens a column to strings for comparison. LoadGreigeAndFinish chains the
 * structure, greige and finish loads on one set, and several tests start from it. The report test
 * writes a real workbook to the current directory and deletes it at the end.
 */
namespace WPFExcelReport.Tests
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OracleClient;
    using System.IO;
    using System.Linq;
    using MiniExcelLibs;
    using Xunit;

    /// <summary>
    /// 样本脚本上的各项工作
    /// </summary>
    public class MasterDataTests
    {
        /// <summary>
        /// Static, so the script runs once and all tests query the same in-memory data; the tests
        /// only read from it.
        /// </summary>
        static readonly ObvezoReptServBLClient proxy = new ObvezoReptServBLClient("OBVEZO.sql");
        /// <summary>
        /// Never opened; the loaders only create commands from it.
        /// </summary>
        readonly OracleConnection OracleDB = new OracleConnection();

        /// <summary>
        /// The initializer runs after the parameterless constructor, so DicGlobalPara and exAgent
        /// stay null for the classes whose constructors are shown.
        /// </summary>
        T Build<T>() where T : BaseFunction, new()
        {
            return new T { OracleDB = OracleDB, proxy = proxy };
        }

        /// <summary>
        /// Columns added by name only are string columns, and values fill them in order.
        /// KeyRow("WAFART,WAFVAR", "A1001", "01") gives one row with WAFART A1001 and WAFVAR 01.
        /// </summary>
        static DataRow KeyRow(string ColumnNames, params object[] Values)
        {
            DataTable dt = new DataTable();
            foreach (string ColumnName in ColumnNames.Split(','))
            {
                dt.Columns.Add(ColumnName);
            }
            return dt.Rows.Add(Values);
        }

        /// <summary>
        /// Rows keep their table order, and DBNull becomes an empty string.
        /// </summary>
        static string[] Column(DataTable dt, string ColumnName)
        {
            return dt.Rows.Cast<DataRow>().Select(dr => dr[ColumnName].ToString()).ToArray();
        }

        /// <summary>
        /// 样本品种的坯布和成品数据，如同GenerateReport
        /// </summary>
        DataSet LoadGreigeAndFinish(string ArticleNum, string Color, string Finish)
        {
            // The user ID is eight spaces; it is only stored.
            GreigeMasterData m_GM = new GreigeMasterData(OracleDB, proxy, "        ");
            // The structure comes first, so tables with no matching rows still exist with their
            // columns.
            DataSet SetX = m_GM.LoadTableStructure(new DataSet());
            SetX = m_GM.BuildGreigeMasterData(SetX, KeyRow("WAFART,WAFVAR,WAFZUSATZ", ArticleNum, "01", Color));
            return Build<FinishMasterData>().BuildFinishMasterData(SetX, KeyRow("WAFART,WAFVAR,WAFZUSATZ", ArticleNum, "01", Finish));
        }

        [Fact]
        public void LogInListsOnlyTheUsersArticles()
        {
            FinishMasterData m_Data = Build<FinishMasterData>();
            // "wang" upper-cased plus eight spaces, cut to eight characters, gives "WANG" followed
            // by four spaces.
            DataTable dtArticle = m_Data.LoadWAASTAMM(m_Data.Left("wang".ToUpper() + "        ", 8)).Tables["ARTICLE"];
            Assert.Equal(new[] { "A1001" }, Column(dtArticle, "ArtNum"));
            Assert.Equal("全棉府绸", dtArticle.Rows[0]["ArtDes"]);
            // USERA sees two articles, expected in this order.
            Assert.Equal(new[] { "A1002", "A1001" }, Column(m_Data.LoadWAASTAMM("USERA").Tables["ARTICLE"], "ArtNum"));
        }

        [Fact]
        public void ArticleSelectionListsColourwaysUnderTheTargetsName()
        {
            GreigeMasterData m_GM = new GreigeMasterData(OracleDB, proxy, "        ");
            DataRow dr = KeyRow("WAFART,WAFVAR", "A1001", "01");
            DataTable dtTarget = new DataTable("ARTICLECOLOR");
            DataTable dt = m_GM.GetGreigeColorWay(dtTarget, dr);
            // A new table comes back; only the target's name is used.
            Assert.NotSame(dtTarget, dt);
            Assert.Equal("ARTICLECOLOR", dt.TableName);
            // Values keep their trailing spaces because nothing trims them.
            Assert.Equal(new[] { "RED       ", "F01       " }, Column(dt, "ArtColor"));
            // Index 3 is the fourth column, after ArtNum, ArtVar and the ArtColor alias.
            Assert.Equal("ColorDes", dt.Columns[3].ColumnName);
            dt = m_GM.GetGreigeFinish(new DataTable("ARTICLEFINISH"), dr);
            Assert.Equal(new[] { "ArtNum", "ArtVar", "ArtFin", "FinishDes" }, dt.Columns.Cast<DataColumn>().Select(dc => dc.ColumnName));
            Assert.Equal(2, dt.Rows.Count);
        }

        [Fact]
        public void GreigeMasterDataFillsTheSevenTablesOfTheColour()
        {
            // The colour and the finish are different values here.
            DataSet SetX = LoadGreigeAndFinish("A1001", "RED       ", "F01       ");
            foreach (string TableName in new[] { "WASTAMM", "WAFARBEN", "WASTKE", "BASTKE", "WASTGA", "WTGEW", "WASTPASS" })
            {
                Assert.Equal(1, SetX.Tables[TableName].Rows.Count);
            }
            Assert.Equal("RED       ", SetX.Tables["WAFARBEN"].Rows[0]["WAFZUSATZ"]);
            Assert.Equal("K200", SetX.Tables["BASTKE"].Rows[0]["BAKKART"]);
            SetX = LoadGreigeAndFinish("A1002", "RED       ", "F01       ");
            // A1002 has no WASTKE rows, but the structure step left the table with its columns.
            Assert.Equal(0, SetX.Tables["WASTKE"].Rows.Count);
            Assert.True(SetX.Tables["WASTKE"].Columns.Contains("WAKLLEIST"));
        }

        [Fact]
        public void FinishMasterScalesFiguresAndKeepsOnlyTheRequestedFinish()
        {
            DataSet SetX = LoadGreigeAndFinish("A1001", "RED       ", "RED       ");
            DataRow drWASTAMM = SetX.Tables["WASTAMM"].Rows[0];
            Assert.Equal(150m, drWASTAMM["WAFBRTL"]);
            Assert.Equal(15m, drWASTAMM["WAFFDDIK"]);
            Assert.Equal(1.5m, drWASTAMM["WARSTDLG"]);
            // A null figure stays DBNull and is not turned into zero.
            Assert.Equal(System.DBNull.Value, LoadGreigeAndFinish("A1002", "RED       ", "RED       ").Tables["WASTAMM"].Rows[0]["WARWBRT"]);
            // A second finish build on the same set, now for F01, leaves WAFINISH holding only the
            // F01 row.
            SetX = Build<FinishMasterData>().BuildFinishMasterData(SetX, KeyRow("WAFART,WAFVAR,WAFZUSATZ", "A1001", "01", "F01       "));
            Assert.Equal(new[] { "F01       " }, Column(SetX.Tables["WAFINISH"], "WAFZUSATZ"));
        }

        [Fact]
        public void WarpIsFoundFromAColourReadThroughGB2312()
        {
            WarpMasterData m_WM = Build<WarpMasterData>();
            // The raw value is in the stored byte-per-character form. Reading it through GB2312
            // gives the Chinese colour with its padding kept, since GetGB2312Value does not trim.
            DataRow drWASTKE = KeyRow("WAKKFARBE", "ºì        ");
            string Color = m_WM.GetGB2312Value(drWASTKE, "WAKKFARBE");
            Assert.Equal("红        ", Color);
            DataSet SetX = m_WM.LoadTableStructure(new DataSet());
            // BuildWarpMasterData converts the readable colour back, so the round trip must give
            // back the stored form exactly.
            SetX = m_WM.BuildWarpMasterData(SetX, KeyRow("BSFKART,BSFKVAR,BSFKFARBE", "K100", "01", Color));
            Assert.Equal(new[] { "Red warp" }, Column(SetX.Tables["BSFARB"], "BSFBEZ"));
            Assert.Equal(new[] { "S01" }, Column(SetX.Tables["BSSATZ"], "BSSRFNR"));
            Assert.Equal(new[] { "Y100" }, Column(SetX.Tables["BASTGA"], "BAGGART"));
        }

        [Fact]
        public void YarnsBringTheirComponentsAndKeepMissingYarnsInGSDAT()
        {
            YarnMasterData m_YM = Build<YarnMasterData>();
            DataSet SetX = m_YM.LoadTableStructure(new DataSet());
            // Clone copies GSCOLOR's columns but no rows. The added values rely on article,
            // variant and colour being its first three columns.
            DataTable dtne = SetX.Tables["GSCOLOR"].Clone();
            dtne.Rows.Add("Y100", "01", "RED       ");
            // Y900 finds no GSDAT row in the script, so its expected GSDAT row below is the
            // placeholder.
            dtne.Rows.Add("Y900", "01", "RED       ");
            foreach (DataRow dra in dtne.Rows)
            {
                SetX = m_YM.BuildYarnMasterData(SetX, dra);
            }
            Assert.Equal(new[] { "Y110" }, Column(SetX.Tables["GASTGA"], "GAGGART"));
            Assert.Equal(new[] { "Y100", "Y900" }, Column(SetX.Tables["GSDAT"], "GSART"));
            Assert.True(m_YM.YarnExist(SetX.Tables["GSDAT"], "Y900", "01"));
            // Y110 appears only as a GASTGA component, and components are not loaded into GSDAT.
            Assert.False(m_YM.YarnExist(SetX.Tables["GSDAT"], "Y110", "01"));
            // dtne has no GSART column, so YarnExist falls back to GSCART and GSCVAR.
            Assert.True(m_YM.YarnExist(dtne, "Y100", "01"));
            Assert.False(m_YM.YarnExist(dtne, "Y100", "02"));
        }

        [Fact]
        public void PatternIsLoadedFromTheNamedTableAndKey()
        {
            PatternMasterData m_PM = Build<PatternMasterData>();
            DataSet SetX = m_PM.LoadTableStructure(new DataSet());
            // PatternType is present but never read by BuildPatternMasterData.
            SetX = m_PM.BuildPatternMasterData(SetX, KeyRow("PatternTable,PatternType,PatternKeyName,PatternKey", "WTLEIST", "SelvageRightPattern", "WTLLEIST", "L2"));
            Assert.Equal(new[] { "Right selvage" }, Column(SetX.Tables["WTLEIST"], "WTLBEZ"));
            // WTSAER holds only the structure, with no rows.
            Assert.Equal(0, SetX.Tables["WTSAER"].Rows.Count);
        }

        [Fact]
        public void ProcessSheetHoldsTheProcessTablesWithRowsInOrder()
        {
            // These are the four keys the report's file name is built from.
            Dictionary<string, object> dicParamater = new Dictionary<string, object>
            {
                { "ArticleNum", "A1001" }, { "ArticleVar", "01" }, { "ArticleColor", "RED       " }, { "ArticleFin", "F01       " }
            };
            GreigeMasterReport Report = new GreigeMasterReport(dicParamater);
            Report.dsSource = LoadGreigeAndFinish("A1001", "RED       ", "F01       ");
            Report.exAgent = new FinishMasterData(dicParamater).exAgent;
            Report.WriteExcelReport("DirectPrint");
            // This is the name WriteExcelReport builds from the trimmed parameters.
            string FileName = "工艺表_A100101_RED_F01.xlsx";
            // Only tables with rows become sheets, in ReportTables order; the other twelve listed
            // tables are skipped.
            Assert.Equal(new[] { "WASTAMM", "WAFARBEN", "WAFINISH", "WASTKE", "BASTKE", "WASTGA", "WTGEW", "WASTPASS" }, MiniExcel.GetSheetNames(FileName));
            IDictionary<string, object> drWAFARBEN = MiniExcel.Query(FileName, true, "WAFARBEN").Cast<IDictionary<string, object>>().First();
            Assert.Equal("大红", drWAFARBEN["WAFBEZ"]);
            // The workbook gives numbers back as double, so the expected value is 150d.
            Assert.Equal(150d, MiniExcel.Query(FileName, true, "WASTAMM").Cast<IDictionary<string, object>>().First()["WAFBRTL"]);
            File.Delete(FileName);
        }
    }
}
