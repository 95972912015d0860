/*
 * Drives the greige-process report screen: the user logs in to get an article list, picks an
 * article, colour and finish, and exports one report. A `DataSet` called `SetUI` holds the empty
 * table shapes and the lists shown on screen. `GenerateReport` copies it into a working set and
 * fills that set in a fixed order: greige, finish, beam, yarn and then pattern data. Each stage
 * can only find its keys in tables that the stages before it have filled. The order of calls
 * matters: `SetUp` supplies the connection and proxy, and `Window_Loaded` then creates the greige
 * helper that the selection handlers and the report use. `FinishMasterData` loads the finish rows
 * and the article list through the same proxy.
 */
namespace WPFExcelReport
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Data.OleDb;
    using System.Text;
    using System.Data.OracleClient;
    using ReflectionStudio.Core.Helpers;
    using ReflectionStudio.Core.Events;
    using ReflectionStudio.Components.UserControls;
    using Labs.Filtering;
    using System.Security;

    /// <summary>
    ///坯布工艺
    /// </summary>
    public partial class ArticleTechnic : DocumentBase
    {
        #region 全局变量

        /// <summary>
        /// Comes from the "OracleDB" entry passed to SetUp. It is shared with every master-data
        /// helper created later, so SetUp must run before InitDataBinding or GenerateReport.
        /// </summary>
        public OracleConnection OracleDB;
        FinishMasterData m_Data;
        FinishMasterData m_DataX;
        Dictionary<string, object> dicQueryParamater;
        Dictionary<string, object> dicParamater;
        /// <summary>
        /// Holds the last proxy result in InitDataBinding; each query there overwrites it before
        /// its table is renamed and merged.
        /// </summary>
        public DataSet dsResult ;
        GreigeMasterData m_GM;
        CollectionViewSource wAFARBENViewSource;

        /// <summary>
        /// Each of these accessors looks the text box up by name at call time. FindName returns
        /// null when no element has that name, and the cast then yields null as well.
        /// </summary>
        public TextBox TxtArticleNum
        {
            get
            {
                return (TextBox)FindName("txtArticleNum");
            }
        }
        public TextBox TxtArticleVar
        {
            get
            {
                return (TextBox)FindName("txtArticleVar");
            }
        }
        public TextBox TxtColor
        {
            get
            {
                return (TextBox)FindName("txtColor");
            }
        }
        public TextBox TxtFinish
        {
            get
            {
                return (TextBox)FindName("txtFinish");
            }
        }
        /// <summary>
        /// Takes the "setUI" resource when one exists, otherwise an empty set. It gets its table
        /// shapes in InitDataBinding and backs the grid and both lists.
        /// </summary>
        public DataSet SetUI;
        /// <summary>
        /// When true, GenerateReport converts the colour and finish text back to the stored
        /// single-byte form and pads it before querying; when false, the text goes to the queries
        /// as typed.
        /// </summary>
        public bool IsDirectlyCall = true;
        /// <summary>
        /// Replaced in SetUp and again in InitDataBinding by a command created on the shared
        /// connection; its text is set per query before each Connect2Proxy call.
        /// </summary>
        public OracleCommand orlReadCommand = new OracleCommand();
        DataRow dwCurrentRecord;
        private ObvezoReptServBLClient proxy;
        private String UserID = "";
        private String OracleDBConnString = "user id=<user>;data source=db.example;password=<password>";
        #endregion


        /// <summary>
        /// 类构造函数
        /// </summary>
        public ArticleTechnic()
        {
            InitializeComponent();
            Name = "工艺报表";
            // TryFindResource returns null when the key is absent, which is why a fallback set is
            // created here.
            SetUI = (DataSet)this.TryFindResource("setUI");
            if (SetUI == null)
            {
                SetUI = new DataSet();
            }
            if (OracleDB != null)
            {
                OracleDB.Close();
            }
            txtArticleNum.Text = "请选择品种";
        }

        /// <summary>
        /// The dictionary must contain "OracleDB", "proxy" and "User", or the lookups below throw.
        /// It is kept as a field, and GenerateReport later writes the article keys into it.
        /// </summary>
        public override void SetUp(Dictionary<string, object> dicParamater)
        {
            base.SetUp(dicParamater);
            InitializeComponent();
            this.dicParamater = dicParamater;
            OracleDB = (OracleConnection)dicParamater["OracleDB"];
            proxy = (ObvezoReptServBLClient)dicParamater["proxy"];
            // Builds a command on the passed connection with one empty "OrdNum" parameter;
            // InitDataBinding later replaces this command.
            orlReadCommand = OracleDB.CreateCommand();
            orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";
            // m_Data serves only the login button, which loads the article list for a user.
            m_Data = new FinishMasterData();
            m_Data.OracleDB = OracleDB;
            m_Data.proxy = proxy;
            txtUserID.Text = (string)dicParamater["User"];
        }

        private void ReloadColorway(String ArticleNum, String ArticleVar)
        {
            // The key row is added to a clone of WAFARBEN, so it carries the right columns without
            // adding a row to SetUI's own table.
            DataRow dr = SetUI.Tables["WAFARBEN"].Clone().Rows.Add();
            dr["WAFART"] = ArticleNum;
            dr["WAFVAR"] = ArticleVar;
            DataTable dt = SetUI.Tables["ARTICLECOLOR"];
            dt.Clear();
            // m_GM exists only after InitDataBinding, so this handler relies on Window_Loaded
            // having run.
            dt = m_GM.GetGreigeColorWay(dt, dr);
            foreach (DataRow drr in dt.Rows)
            {
                foreach (DataColumn dcc in dt.Columns)
                {


                    // Reads each cell as single-byte text and decodes its bytes as GB2312.
                    // Characters that each hold one byte of a Chinese character are joined back
                    // into readable text; for example, two characters above 0x7F become one
                    // Chinese character. Plain ASCII passes through unchanged.
                    Byte[] bytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(drr[dcc.ColumnName].ToString().Trim());
                    String value = Encoding.GetEncoding("gb2312").GetString(bytes);
                    drr[dcc.ColumnName] = value;

                }
            }
            // The display table is emptied and the set committed before the converted rows are
            // merged in, so colours from the previously selected article do not remain in the
            // list.
            SetUI.Tables["ARTICLECOLOR"].Clear();
            SetUI.AcceptChanges();
            SetUI.Merge(dt);
            listColor.DataContext = SetUI;
        }

        private void ReloadFinish(String ArticleNum, String ArticleVar)
        {
            // The same key-row pattern as ReloadColorway, here used to fetch the finish options
            // for the article.
            DataRow dr = SetUI.Tables["WAFARBEN"].Clone().Rows.Add();
            dr["WAFART"] = ArticleNum;
            dr["WAFVAR"] = ArticleVar;
            DataTable dt = SetUI.Tables["ARTICLEFINISH"];
            dt.Clear();
            dt = m_GM.GetGreigeFinish(dt, dr);

            foreach (DataRow drr in dt.Rows)
            {
                foreach (DataColumn dcc in dt.Columns)
                {
                    // The same byte reinterpretation as the colour list: Latin-1 bytes decoded as
                    // GB2312.
                    Byte[] bytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(drr[dcc.ColumnName].ToString().Trim());
                    String value = Encoding.GetEncoding("gb2312").GetString(bytes);
                    drr[dcc.ColumnName] = value;
                }
            }
            // Unlike the colour list, SetUI's finish table is not cleared again before this merge;
            // only dt was cleared above.
            SetUI.Merge(dt);
            listFinish.DataContext = SetUI;
        }

        /// <summary>
        /// Only the first newly selected row is used. A deselection (no added items), or an item
        /// that is not a DataRowView, leaves everything unchanged.
        /// </summary>
        private void wAFARBENDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;
            DataRowView dk = e.AddedItems[0] as DataRowView;
            if (dk == null) return;
            DataRow drWAFARBEN = dk.Row;
            // Both lists are reloaded before the text boxes are set, and colour and finish are
            // left for the user to choose from the refreshed lists.
            ReloadColorway(drWAFARBEN["ArtNum"].ToString(), drWAFARBEN["ArtVar"].ToString());
            ReloadFinish(drWAFARBEN["ArtNum"].ToString(), drWAFARBEN["ArtVar"].ToString());
            txtArticleNum.Text = drWAFARBEN["ArtNum"].ToString();
            txtArticleVar.Text = drWAFARBEN["ArtVar"].ToString();

        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            // LongOperation wraps the whole report run and is disposed when GenerateReport
            // returns; errors inside are already caught there.
            using (new LongOperation(this, "生成工艺表"))
            {
                GenerateReport("DirectPrint");
            }
        }
        public void GenerateReport(String PrintType = "DirectPrint")
        {
            try
            {
                // The report is built in a separate set merged from SetUI, so the tables added
                // during generation do not end up in the set bound to the screen.
                DataSet SetX = new DataSet();
                SetX.Merge(SetUI);
                String ArticleNum = txtArticleNum.Text;
                String ArticleVar = txtArticleVar.Text;
                String Color = txtColor.Text;
                String Finish = txtFinish.Text;

                if (IsDirectlyCall)
                {
                    // The display text is turned back into its stored byte form and padded with
                    // spaces before Left takes a width of 10. A short colour such as "RED" still
                    // has more than 10 characters to take from.
                    Color = m_GM.Left(m_GM.ConvertGB2312To8859P1(Color) + "             ", 10);
                    Finish = m_GM.Left(m_GM.ConvertGB2312To8859P1(Finish) + "             ", 10);
                }
                // These keys must be written before the dictionary is handed to FinishMasterData
                // and GreigeMasterReport at the end of the method.
                dicParamater["ArticleNum"] = ArticleNum;
                dicParamater["ArticleVar"] = ArticleVar;
                dicParamater["ArticleColor"] = Color;
                dicParamater["ArticleFin"] = Finish;


                // The table structures are loaded first, so SetX has a WAFARBEN table to clone for
                // the key row.
                SetX = m_GM.LoadTableStructure(SetX);
                // This key uses the colour as WAFZUSATZ. The finish step below builds a second key
                // with the finish code in the same column.
                DataRow dr = SetX.Tables["WAFARBEN"].Clone().Rows.Add();
                dr["WAFART"] = ArticleNum;
                dr["WAFVAR"] = ArticleVar;
                dr["WAFZUSATZ"] = Color;
                SetX = m_GM.BuildGreigeMasterData(SetX, dr);
                // The greige data is built first; the later stages read tables that are present in
                // SetX after this call, such as WASTKE, BASTKE and WASTAMM.
                SetX = m_GM.ImportDataTable(SetX, SetX.Tables["WAFARBEN"]);

                //成品信息

                Tracer.Speak("已读取坯布信息");
                // A fresh helper is made for the finish step, with the same connection and proxy
                // as the greige helper.
                FinishMasterData m_FM = new FinishMasterData();
                m_FM.OracleDB = OracleDB;
                m_FM.proxy = proxy;
                dr = SetX.Tables["WAFARBEN"].Clone().Rows.Add();
                dr["WAFART"] = ArticleNum;
                dr["WAFVAR"] = ArticleVar;
                dr["WAFZUSATZ"] = Finish;
                SetX = m_FM.BuildFinishMasterData(SetX, dr);
                // BuildFinishMasterData already imports WAFINISH filtered by the finish code; here
                // that table is imported into SetX once more.
                SetX = m_FM.ImportDataTable(SetX, SetX.Tables["WAFINISH"]);
                Tracer.Speak("已读取成品信息");
                //轴信息
                WarpMasterData m_WM = new WarpMasterData();
                m_WM.OracleDB = OracleDB;
                m_WM.proxy = proxy;
                SetX = m_WM.LoadTableStructure(SetX);
                // A single detached BSFARB-shaped row is reused as the key for every beam; its
                // three fields are overwritten before each build call.
                DataRow drh = SetX.Tables["BSFARB"].Clone().Rows.Add();

                // Every warp entry in WASTKE and every entry in BASTKE triggers one warp build.
                // With two WASTKE rows and one BASTKE row, BuildWarpMasterData runs three times.
                foreach (DataRow drw in SetX.Tables["WASTKE"].Rows)
                {
                    drh["BSFKART"] = drw["WAKKART"];
                    drh["BSFKVAR"] = drw["WAKKVAR"];
                    drh["BSFKFARBE"] = m_WM.GetGB2312Value(drw, "WAKKFARBE");
                    SetX = m_WM.BuildWarpMasterData(SetX, drh);
                }

                foreach (DataRow drw in SetX.Tables["BASTKE"].Rows)
                {
                    drh["BSFKART"] = drw["BAKKART"];
                    drh["BSFKVAR"] = drw["BAKKVAR"];
                    drh["BSFKFARBE"] = m_WM.GetGB2312Value(drw, "BAKKFARBE");
                    SetX = m_WM.BuildWarpMasterData(SetX, drh);
                }
                Tracer.Speak("已读取轴信息");
                //纱信息
                YarnMasterData m_YM = new YarnMasterData();
                m_YM.OracleDB = OracleDB;
                m_YM.proxy = proxy;
                SetX = m_YM.LoadTableStructure(SetX);
                // Yarn lookups repeat in passes. Each pass gathers the yarn article/variant pairs
                // listed in WASTGA, BASTGA and GASTGA that are not yet in GSDAT, builds each of
                // them, and starts another pass. The loop stops only after a pass finds nothing
                // missing, so each build must make its yarn appear in GSDAT, or the same pair is
                // requested again.
                Boolean bLoop = true;
                while (bLoop)
                {
                    String gsArt = "";
                    String gsVar = "";
                    String gsColor = "";

                    // dtne collects the pairs to fetch in this pass. The second YarnExist check
                    // keeps a pair that appears in several source rows from being added twice.
                    DataTable dtne = SetX.Tables["GSCOLOR"].Clone();
                    foreach (DataRow dra in SetX.Tables["WASTGA"].Rows)
                    {
                        gsArt = dra["WAGGART"].ToString();
                        gsVar = dra["WAGGVAR"].ToString();
                        gsColor = m_YM.GetGB2312Value(dra, "WAGGFARBE");
                        if (!m_YM.YarnExist(SetX.Tables["GSDAT"], gsArt, gsVar))
                        {
                            if (!m_YM.YarnExist(dtne, gsArt, gsVar))
                            {
                                DataRow drne = dtne.Rows.Add();
                                drne["GSCART"] = gsArt;
                                drne["GSCVAR"] = gsVar;
                                drne["GSCFARBE"] = gsColor;
                            }
                        }
                    }

                    foreach (DataRow dra in SetX.Tables["BASTGA"].Rows)
                    {
                        gsArt = dra["BAGGART"].ToString();
                        gsVar = dra["BAGGVAR"].ToString();
                        gsColor = m_YM.GetGB2312Value(dra, "BAGGFARBE");
                        if (!m_YM.YarnExist(SetX.Tables["GSDAT"], gsArt, gsVar))
                        {
                            if (!m_YM.YarnExist(dtne, gsArt, gsVar))
                            {
                                DataRow drne = dtne.Rows.Add();
                                drne["GSCART"] = gsArt;
                                drne["GSCVAR"] = gsVar;
                                drne["GSCFARBE"] = gsColor;
                            }
                        }
                    }
                    foreach (DataRow dra in SetX.Tables["GASTGA"].Rows)
                    {
                        gsArt = dra["GAGGART"].ToString();
                        gsVar = dra["GAGGVAR"].ToString();
                        // Here the colour is taken as stored, without the GetGB2312Value
                        // conversion used for the WASTGA and BASTGA rows.
                        gsColor = dra["GAGGFARBE"].ToString();
                        if (!m_YM.YarnExist(SetX.Tables["GSDAT"], gsArt, gsVar))
                        {
                            if (!m_YM.YarnExist(dtne, gsArt, gsVar))
                            {
                                DataRow drne = dtne.Rows.Add();
                                drne["GSCART"] = gsArt;
                                drne["GSCVAR"] = gsVar;
                                drne["GSCFARBE"] = gsColor;
                            }
                        }
                    }
                    // The flag is cleared and set again only if a missing yarn was found, which
                    // gives the loop its exit when dtne is empty.
                    bLoop = false;
                    foreach (DataRow dra in dtne.Rows)
                    {
                        bLoop = true;
                        SetX = m_YM.BuildYarnMasterData(SetX, dra);
                    }



                }
                Tracer.Speak("已读取纱线信息");
                //花型信息


                PatternMasterData m_PM = new PatternMasterData();
                m_PM.OracleDB = OracleDB;
                m_PM.proxy = proxy;
                SetX = m_PM.LoadTableStructure(SetX);

                DataTable dtPattern;
                // Each Pattern row names the table to read, a type label, the key column and the
                // key value; BuildPatternMasterData later works through these rows one by one.
                if (!SetX.Tables.Contains("Pattern"))
                {
                    dtPattern = new DataTable("Pattern");
                    dtPattern.Columns.Add("PatternTable", typeof(String));
                    dtPattern.Columns.Add("PatternType", typeof(String));
                    dtPattern.Columns.Add("PatternKeyName", typeof(String));
                    dtPattern.Columns.Add("PatternKey", typeof(String));
                    SetX.Tables.Add(dtPattern);
                }
                else
                {
                    // An existing Pattern table, for example one carried over from SetUI, is
                    // emptied so only the keys from this run are processed.
                    dtPattern = SetX.Tables["Pattern"];
                    dtPattern.Clear();
                    dtPattern.AcceptChanges();
                }
                DataRow drPattern;

                foreach (DataRow drBSSATZ in SetX.Tables["BSSATZ"].Rows)
                {
                    // One warp-pattern key is added for each BSSATZ row, taken from BSSRFNR and
                    // trimmed.
                    drPattern = dtPattern.Rows.Add();
                    drPattern["PatternTable"] = "WTSAER";
                    drPattern["PatternType"] = "WarpPattern";
                    drPattern["PatternKeyName"] = "WTBSRFNR";
                    drPattern["PatternKey"] = drBSSATZ["BSSRFNR"].ToString().Trim();
                }
                textBox1.Text = "已读经纱排花信息";
                // Each WASTKE row adds two keys, one for the left selvage and one for the right.
                foreach (DataRow drWASTKE in SetX.Tables["WASTKE"].Rows)
                {
                    drPattern = dtPattern.Rows.Add();
                    drPattern["PatternTable"] = "WTLEIST";
                    drPattern["PatternType"] = "SelvageLeftPattern";
                    drPattern["PatternKeyName"] = "WTLLEIST";
                    drPattern["PatternKey"] = drWASTKE["WAKLLEIST"].ToString().Trim();
                    drPattern = dtPattern.Rows.Add();
                    drPattern["PatternTable"] = "WTLEIST";
                    drPattern["PatternType"] = "SelvageRightPattern";
                    drPattern["PatternKeyName"] = "WTLLEIST";
                    drPattern["PatternKey"] = drWASTKE["WAKRLEIST"].ToString().Trim();
                }
                textBox1.Text = "已布边轴信息";
                // Each WASTAMM row also adds two keys, weave repeat and denting, so one article
                // row and two WASTKE rows give six Pattern rows so far.
                foreach (DataRow drWASTAMM in SetX.Tables["WASTAMM"].Rows)
                {
                    drPattern = dtPattern.Rows.Add();
                    drPattern["PatternTable"] = "SDDAT";
                    drPattern["PatternType"] = "WeaveRepeat";
                    drPattern["PatternKeyName"] = "SDKEY";
                    drPattern["PatternKey"] = drWASTAMM["WABIND"].ToString().Trim();
                    drPattern = dtPattern.Rows.Add();
                    drPattern["PatternTable"] = "WTEINZ";
                    drPattern["PatternType"] = "Denting";
                    drPattern["PatternKeyName"] = "WTEEINZNR";
                    drPattern["PatternKey"] = drWASTAMM["WAEINZNR"].ToString().Trim();
                }
                textBox1.Text = "已读取穿综插筘信息";
                // One weft-pattern key is added for each WTGEW row.
                foreach (DataRow drWTGEW in SetX.Tables["WTGEW"].Rows)
                {
                    drPattern = dtPattern.Rows.Add();
                    drPattern["PatternTable"] = "WTSCHUSS";
                    drPattern["PatternType"] = "WeftPattern";
                    drPattern["PatternKeyName"] = "WTSSFLGNR";
                    drPattern["PatternKey"] = drWTGEW["WTGSFLG"].ToString().Trim();
                }
                textBox1.Text = "已读取纬向排花信息";
                // One drafting key is added for each WASTPASS row.
                foreach (DataRow drWASTPASS in SetX.Tables["WASTPASS"].Rows)
                {
                    drPattern = dtPattern.Rows.Add();
                    drPattern["PatternTable"] = "WTPASS";
                    drPattern["PatternType"] = "DraftingNumber";
                    drPattern["PatternKeyName"] = "WTPPASSNR";
                    drPattern["PatternKey"] = drWASTPASS["WSPPASS"].ToString().Trim();
                }
                textBox1.Text = "已读穿综信息";
                // The status text is overwritten on each pass, so after the loop it shows the type
                // of the last key processed.
                foreach (DataRow drx in dtPattern.Rows)
                {
                    SetX = m_PM.BuildPatternMasterData(SetX, drx);
                    textBox1.Text = "已读花型信息：" + drx["PatternType"].ToString();
                }
                Tracer.Speak("开始生成报表");
                // A helper built with the parameter dictionary supplies exAgent, the Excel agent
                // the report writes through.
                m_DataX = new FinishMasterData(dicParamater);
                m_DataX.proxy = proxy;
                m_DataX.OracleDB = OracleDB;
                // The report receives the same dictionary, which now holds the article, variant,
                // colour and finish keys set above.
                GreigeMasterReport Report = new GreigeMasterReport(dicParamater);
                Report.dsSource = SetX;
                Report.exAgent = m_DataX.exAgent;
                // PrintType is passed unchanged; the button uses "DirectPrint".
                Report.WriteExcelReport(PrintType);
                Tracer.Speak("报表生成完毕");
            }
            catch (Exception ex)
            {
                // Any failure ends the run at the step where it happened, no report is written,
                // and the error goes only to the tracer.
                Tracer.Error(ex.StackTrace, ex);
            }
        }
        private void listColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;
            DataRowView dr = e.AddedItems[0] as DataRowView;
            DataRow drData = dr.Row;
            // The chosen colour code is kept in txtColor, which GenerateReport reads and converts
            // when IsDirectlyCall is true.
            txtColor.Text = drData["ArtColor"].ToString();
        }

        private void listFinish_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;
            DataRowView dr = e.AddedItems[0] as DataRowView;
            DataRow drData = dr.Row;
            // The chosen finish code is kept in txtFinish, which GenerateReport reads and converts
            // when IsDirectlyCall is true.
            txtFinish.Text = drData["ArtFin"].ToString();
        }


        #region 窗体事件
        /// <summary>
        /// 窗体加载完毕之后的初始化动作
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Errors during setup are logged, not rethrown, so the window still opens. The
                // selection handlers and GenerateReport then have no m_GM to work with.
                InitDataBinding();
            }
            catch (Exception err)
            {
                Tracer.Error(err.StackTrace, err);
            }
        }

        #endregion

        #region 方法
        public void InitDataBinding()
        {
            // m_GM is created here and nowhere else, so everything that uses it depends on this
            // method having run.
            m_GM = new GreigeMasterData(OracleDB, proxy, "        ");
            if (!SetUI.Tables.Contains("ARTICLEVAR"))
            {
                SetUI.Tables.Add("ARTICLEVAR");
            }
            if (!SetUI.Tables.Contains("ARTICLE"))
            {
                SetUI.Tables.Add("ARTICLE");
            }
            if (!SetUI.Tables.Contains("ARTICLEFINISH"))
            {
                SetUI.Tables.Add("ARTICLEFINISH");
            }
            if (!SetUI.Tables.Contains("ARTICLECOLOR"))
            {
                SetUI.Tables.Add("ARTICLECOLOR");
            }
            // Each query below ends in "RowNum<1", which in Oracle returns no rows, so only the
            // column layout comes back. This gives the SetUI tables their column shapes under the
            // aliases that the bindings and handlers use.
            orlReadCommand = OracleDB.CreateCommand();
            orlReadCommand.CommandText = "SELECT WAART AS ArtNum, WAVAR as ArtVar,WABEZ as ArtDes FROM OBVEZO.WASTAMM WHERE RowNum<1";
            dsResult = m_GM.Connect2Proxy(orlReadCommand);
            if (dsResult.Tables.Count > 0)
            {
                // The first result table is renamed ARTICLE before import, so its columns land in
                // the ARTICLE table that was added above.
                dsResult.Tables[0].TableName = "ARTICLE";
                foreach (DataTable dt in dsResult.Tables)
                {
                    SetUI = m_GM.ImportDataTable(SetUI, dt);
                }
            }
            // The colour and finish queries read the same table with different aliases (ArtColor
            // vs ArtFin), which matches the column names the two list handlers read.
            orlReadCommand.CommandText = "SELECT WAFART as ArtNum,\tWAFVAR as ArtVar,\t WAFZUSATZ as ArtColor,WAFBEZ as ColorDes FROM OBVEZO.WAFARBEN WHERE RowNum<1";
            dsResult = m_GM.Connect2Proxy(orlReadCommand);
            if (dsResult.Tables.Count > 0)
            {
                dsResult.Tables[0].TableName = "ARTICLECOLOR";
                SetUI.Merge(dsResult);
            }
            orlReadCommand.CommandText = "SELECT WAFART as ArtNum,\tWAFVAR as ArtVar,\t WAFZUSATZ as ArtFin,WAFBEZ as FinishDes FROM OBVEZO.WAFARBEN WHERE RowNum<1";
            dsResult = m_GM.Connect2Proxy(orlReadCommand);
            if (dsResult.Tables.Count > 0)
            {
                dsResult.Tables[0].TableName = "ARTICLEFINISH";
                SetUI.Merge(dsResult);
            }
            // WAFARBEN gets the full column set, so the key rows cloned from it have the WAFART,
            // WAFVAR and WAFZUSATZ columns.
            orlReadCommand.CommandText = "SELECT *  FROM OBVEZO.WAFARBEN WHERE RowNum<1";
            dsResult = m_GM.Connect2Proxy(orlReadCommand);
            if (dsResult.Tables.Count > 0)
            {
                dsResult.Tables[0].TableName = "WAFARBEN";
                SetUI.Merge(dsResult);
            }
            // The set is committed before binding, so the empty structure starts out unchanged.
            SetUI.AcceptChanges();
            wAFARBENDataGrid.DataContext = SetUI;

        }

        private void btnLogIn_Click(object sender, RoutedEventArgs e)
        {
            // The typed ID is uppercased and padded to 8 characters. LoadWAASTAMM trims it,
            // removes tabs and pads it again before querying.
            String UserID = m_Data.Left(txtUserID.Text.ToUpper() + "        ", 8);
            DataSet dsResult = new DataSet();
            m_Data.UserID = UserID;
            this.UserID = UserID;
            dsResult.Merge(m_Data.LoadWAASTAMM(this.UserID));
            dsResult.AcceptChanges();
            // The grid is rebound to the new login result; its rows carry ArtNum and ArtVar, which
            // the grid's selection handler reads.
            wAFARBENDataGrid.DataContext = dsResult;
        }
        #endregion

    }

    /// <summary>
    /// 成品
    /// </summary>
    public class FinishMasterData : BaseFunction
    {
        public FinishMasterData()
        {
        }

        public FinishMasterData(Dictionary<string, object> DicGlobalPara)
            : base(DicGlobalPara)
        {
        }

        /// <summary>
        /// 成品基本数据
        /// </summary>
        public DataSet GetFinishMaster(DataSet dsTarget, DataRow dwWAFARBEN)
        {
            try
            {
                // A new command per call avoids parameters left over from earlier queries; both
                // keys come from the WAFARBEN-shaped row.
                orlReadCommand = OracleDB.CreateCommand();
                orlReadCommand.CommandText = "SELECT WAART ,WAVAR,WAAENB,WAPROGRP,WAARTGRP,WARSTAKZ,WAVWART,WAVWVAR,"
                + "WAFFDDIK,WAFFDDIS,WAFDDIM,WARFDDIK,WARFDDIS,WAFBRTL,WARWBRT,WAFGRQM,WARGRQM,WAFGRLFD,WARGRLFD,"
                + "WABIND,WAEINZNR,WARSTDLG,WARSTDGW,WARFDDIS,WALAEAEND as FEnlongation FROM OBVEZO.WASTAMM WHERE WAART =:ArticleNum AND WAVAR=:ArticleVar";
                orlReadCommand.Parameters.Add("ArticleNum", OracleType.NVarChar).Value = dwWAFARBEN["WAFART"].ToString();
                orlReadCommand.Parameters.Add("ArticleVar", OracleType.NVarChar).Value = dwWAFARBEN["WAFVAR"].ToString();
                dsResult = Connect2Proxy(orlReadCommand);
                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = "WASTAMM";
                    // Column names are grouped by divisor and passed to DivideBy10, DivideBy100
                    // and DivideBy1000. FEnlongation is the alias given to WALAEAEND in the query
                    // above.
                    Queue dzDivide10 = new Queue();
                    dzDivide10.Enqueue("WAFBRTL");
                    dzDivide10.Enqueue("WARWBRT");
                    Queue dzDivide100 = new Queue();
                    dzDivide100.Enqueue("WAFFDDIK");
                    dzDivide100.Enqueue("WAFFDDIS");
                    dzDivide100.Enqueue("WARFDDIK");
                    dzDivide100.Enqueue("WARFDDIS");
                    dzDivide100.Enqueue("FEnlongation");
                    Queue dzDivide1000 = new Queue();
                    dzDivide1000.Enqueue("WARSTDLG");
                    dzDivide1000.Enqueue("WARSTDGW");

                    DivideBy10(dsResult.Tables[0], dzDivide10);
                    DivideBy100(dsResult.Tables[0], dzDivide100);
                    DivideBy1000(dsResult.Tables[0], dzDivide1000);
                }
                // Every table the proxy returned is imported into the target set, including when
                // no scaling was done because no table came back.
                foreach (DataTable dt in dsResult.Tables)
                {
                    dsTarget = ImportDataTable(dsTarget, dt);
                }
            }
            catch (Exception err)
            {
                Tracer.Error(err.StackTrace, err);
            }
            return dsTarget;
        }
        /// <summary>
        /// 成品颜色
        /// </summary>
        public DataSet GetFinishColorWay(DataSet dsTarget, DataRow dwWAFARBEN)
        {
            try
            {
                // This loads every colour/finish row of the article and variant. The filter on the
                // requested WAFZUSATZ is applied afterwards in memory.
                orlReadCommand = OracleDB.CreateCommand();
                orlReadCommand.CommandText = "SELECT WAFART, WAFVAR,WAFZUART,WAFZUSATZ,WAFBEZ FROM OBVEZO.WAFARBEN WHERE WAFART = :ArticleNum AND WAFVAR=:ArticleVar ";
                orlReadCommand.Parameters.Add("ArticleNum", OracleType.NVarChar).Value = dwWAFARBEN["WAFART"].ToString();
                orlReadCommand.Parameters.Add("ArticleVar", OracleType.NVarChar).Value = dwWAFARBEN["WAFVAR"].ToString();
                dsResult = Connect2Proxy(orlReadCommand);
                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = "WAFINISH";
                }
                foreach (DataTable dt in dsResult.Tables)
                {
                    // An existing WAFINISH in the target is emptied and committed before the
                    // import, so rows from an earlier key do not mix in.
                    if (dsTarget.Tables.Contains("WAFINISH"))
                    {
                        dsTarget.Tables["WAFINISH"].Clear();
                        dsTarget.AcceptChanges();
                    }
                }
                // Only the rows whose WAFZUSATZ matches the key row's value are imported.
                // GenerateReport passes the padded finish code here.
                dsTarget = ImportDataTable(dsTarget, FilterByColor(dsResult.Tables["WAFINISH"], "WAFZUSATZ", dwWAFARBEN["WAFZUSATZ"].ToString()));
            }
            catch (Exception err)
            {
                Tracer.Error(err.StackTrace, err);
            }
            return dsTarget;
        }
        /// <summary>
        /// 装备主品种
        /// </summary>
        public DataSet LoadWAASTAMM(string UsingID)
        {
            DataSet dsX = new DataSet();
            DataSet dsResult = new DataSet();
            try
            {
                // The ID is trimmed, stripped of tabs and padded to 8 characters, because the
                // query compares it with fixed-width values.
                UsingID = UsingID.Trim();
                UsingID = UsingID.Replace("\t", "");
                UsingID = Left(UsingID + "        ", 8);
                orlReadCommand = OracleDB.CreateCommand();
                // This returns the distinct articles for one fixed WAKUNDNR value. They are
                // limited to the user's WANEUB unless the ID is one of the two IDs listed in the
                // query, which see all articles. "like '%%'" matches any non-null WAART, and
                // ordering on the first column descending puts the highest article numbers first.
                orlReadCommand.CommandText = "SELECT Distinct WAART as  ArtNum, WAVAR as ArtVar,WABEZ as ArtDes FROM OBVEZO.WASTAMM WHERE  WAKUNDNR='00000000' AND WAART like '%%'"
                + "  AND (WANEUB = :UsingID OR :UsingID IN ('USERA   ','USERB   ')) order by 1 desc";
                orlReadCommand.Parameters.Add("UsingID", OracleType.NVarChar).Value = UsingID;
                dsResult = Connect2Proxy(orlReadCommand);
                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = "ARTICLE";
                    foreach (DataRow drr in dsResult.Tables[0].Rows)
                    {
                        // Only the description is converted from Latin-1 bytes to GB2312 text; the
                        // article and variant keys stay in stored form.
                        Byte[] bytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(drr["ArtDes"].ToString().Trim());
                        String value = Encoding.GetEncoding("gb2312").GetString(bytes);
                        drr["ArtDes"] = value;
                    }
                }
                // The result is copied into a fresh set; on error, the empty set is returned and
                // the caller binds an empty grid.
                dsX.Merge(dsResult);

            }
            catch (Exception err)
            {
                Tracer.Error(err.StackTrace, err);

            }
            return dsX;
        }


        /// <summary>
        /// 生成成品数据
        /// </summary>
        public DataSet BuildFinishMasterData(DataSet dsTarget, DataRow dwWAFARBEN)
        {

            try
            {
                // Only the filtered finish colour rows are loaded here; GetFinishMaster is not
                // part of this path.
                dsTarget = GetFinishColorWay(dsTarget, dwWAFARBEN);
            }
            catch (Exception err)
            {
                Tracer.Error(err.StackTrace, err);
            }

            return dsTarget;

        }
    }
}
