/*
 * Loads master data into a caller's DataSet. It builds parameterized SELECT commands against
 * OBVEZO tables, runs them through proxy rather than the Oracle connection, renames the single
 * result table and merges it in. Subclasses override LoadTableStructure to add empty tables first,
 * then call LoadByKey for each table, and both paths end in ImportDataTable. Helpers move text
 * between its stored byte-per-character form and GB2312, scale numeric columns and filter rows. A
 * failed load is logged through Tracer, and the target set comes back without that table's data.
 */
namespace WPFExcelReport
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OracleClient;
    using System.Text;
    using ReflectionStudio.Core.Events;

    /// <summary>
    /// 主数据的基类
    /// </summary>
    public class BaseFunction
    {
        /// <summary>
        /// Only used to create command objects; in the shown code, queries run through proxy and
        /// never on this connection.
        /// </summary>
        public OracleConnection OracleDB;
        public ObvezoReptServBLClient proxy;
        /// <summary>
        /// Both this field and dsResult are overwritten by every load, so they hold only the latest
        /// command and result.
        /// </summary>
        public OracleCommand orlReadCommand;
        public DataSet dsResult;
        public string UserID;
        public ExcelAgent exAgent;
        public Dictionary<string, object> DicGlobalPara;

        /// <summary>
        /// Sets nothing, so DicGlobalPara and exAgent stay null; callers assign OracleDB and proxy
        /// themselves.
        /// </summary>
        public BaseFunction()
        {
        }

        /// <summary>
        /// Only this constructor creates the Excel agent; OracleDB and proxy must still be assigned
        /// before any load.
        /// </summary>
        public BaseFunction(Dictionary<string, object> DicGlobalPara)
        {
            this.DicGlobalPara = DicGlobalPara;
            exAgent = new ExcelAgent();
        }

        /// <summary>
        /// 通过报表服务执行查询
        /// </summary>
        public DataSet Connect2Proxy(OracleCommand orlCommand)
        {
            // Throws NullReferenceException when proxy was never assigned; inside LoadByKey that
            // is caught and logged.
            return proxy.GetData(orlCommand);
        }

        /// <summary>
        /// 把表按表名并入目标数据集，缺少的列一并加入
        /// </summary>
        public DataSet ImportDataTable(DataSet dsTarget, DataTable dt)
        {
            // Rows go into the table of the same name, which is created if missing, and missing
            // columns are added. For example, a WASTKE result with no rows still gives the set a
            // WASTKE table with all its columns. The same instance is returned.
            dsTarget.Merge(dt, false, MissingSchemaAction.Add);
            return dsTarget;
        }

        public void DivideBy10(DataTable dt, Queue dzColumns)
        {
            Divide(dt, dzColumns, 10);
        }

        public void DivideBy100(DataTable dt, Queue dzColumns)
        {
            Divide(dt, dzColumns, 100);
        }

        public void DivideBy1000(DataTable dt, Queue dzColumns)
        {
            Divide(dt, dzColumns, 1000);
        }

        /// <summary>
        /// 每行的指定列除以除数，空值不变
        /// </summary>
        void Divide(DataTable dt, Queue dzColumns, decimal Divisor)
        {
            // foreach over a Queue does not dequeue, so one column list can be reused for many
            // tables. A missing column name throws. With DivideBy10, a value of 1500 is written
            // back as 150.
            foreach (DataRow dr in dt.Rows)
            {
                foreach (string ColumnName in dzColumns)
                {
                    if (dr[ColumnName] != DBNull.Value)
                    {
                        // Text that is not numeric makes Convert.ToDecimal throw, and nothing here
                        // catches it.
                        dr[ColumnName] = Convert.ToDecimal(dr[ColumnName]) / Divisor;
                    }
                }
            }
        }

        /// <summary>
        /// 只保留指定列等于给定值的行，表名和列不变
        /// </summary>
        public DataTable FilterByColor(DataTable dt, string ColumnName, string Value)
        {
            // Clone copies the name and columns but no rows.
            DataTable dtResult = dt.Clone();
            foreach (DataRow dr in dt.Rows)
            {
                // The comparison is exact and case-sensitive, with no trimming; DBNull gives an
                // empty string, so it matches when Value is empty.
                if (dr[ColumnName].ToString() == Value)
                {
                    dtResult.ImportRow(dr);
                }
            }
            return dtResult;
        }

        public string Left(string Value, int Length)
        {
            // Left("WANG        ", 8) gives "WANG    ". A null Value or a negative Length throws.
            return Value.Length > Length ? Value.Substring(0, Length) : Value;
        }

        /// <summary>
        /// 数据库中的GB2312文本转成可读的中文，不去空格
        /// </summary>
        public string GetGB2312Value(DataRow dr, string ColumnName)
        {
            // ISO-8859-1 turns each character into one byte (characters above 255 become '?'). The
            // bytes are then read as GB2312, so a two-byte pair becomes one Chinese character.
            // DBNull gives an empty string.
            Byte[] bytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(dr[ColumnName].ToString());
            return Encoding.GetEncoding("gb2312").GetString(bytes);
        }

        /// <summary>
        /// 可读的中文转回数据库的存法
        /// </summary>
        public string ConvertGB2312To8859P1(string Value)
        {
            // This reverses GetGB2312Value, giving one character per GB2312 byte, so a readable
            // value can be compared with the stored form in a query.
            Byte[] bytes = Encoding.GetEncoding("gb2312").GetBytes(Value);
            return Encoding.GetEncoding("ISO-8859-1").GetString(bytes);
        }

        /// <summary>
        /// 加入空表结构，基类不加
        /// </summary>
        public virtual DataSet LoadTableStructure(DataSet dsTarget)
        {
            // Subclasses override this with their own table lists through the protected overload
            // below.
            return dsTarget;
        }

        /// <summary>
        /// 加入目标数据集还没有的各表的空表结构
        /// </summary>
        protected DataSet LoadTableStructure(DataSet dsTarget, params string[] TableNames)
        {
            foreach (string TableName in TableNames)
            {
                // Tables already present are skipped, so a second call neither resets them nor
                // removes their rows.
                if (!dsTarget.Tables.Contains(TableName))
                {
                    // An empty key array makes LoadByKey fetch the columns only.
                    dsTarget = LoadByKey(dsTarget, TableName, new string[0]);
                }
            }
            return dsTarget;
        }

        /// <summary>
        /// 按键列读取OBVEZO的一个表，以表名并入目标数据集；没有键列时只取表结构
        /// </summary>
        protected DataSet LoadByKey(DataSet dsTarget, string TableName, string[] KeyColumns, params object[] KeyValues)
        {
            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                // RowNum<1 matches no row, so with no keys only the column schema comes back.
                string Condition = "RowNum<1";
                if (KeyColumns.Length > 0)
                {
                    // Each parameter is named after its column; keys WAFART and WAFVAR give
                    // "WAFART=:WAFART AND WAFVAR=:WAFVAR".
                    Condition = String.Join(" AND ", Array.ConvertAll(KeyColumns, KeyColumn => KeyColumn + "=:" + KeyColumn));
                }
                for (int i = 0; i < KeyColumns.Length; i++)
                {
                    // Each value is bound as an NVarChar string. A null value, or fewer values
                    // than key columns, throws here and ends in the catch below.
                    orlReadCommand.Parameters.Add(KeyColumns[i], OracleType.NVarChar).Value = KeyValues[i].ToString();
                }
                orlReadCommand.CommandText = "SELECT * FROM OBVEZO." + TableName + " WHERE " + Condition;
                dsResult = Connect2Proxy(orlReadCommand);
                if (dsResult.Tables.Count > 0)
                {
                    // The rename makes Merge target the table named TableName rather than the
                    // adapter's default name.
                    dsResult.Tables[0].TableName = TableName;
                    dsTarget = ImportDataTable(dsTarget, dsResult.Tables[0]);
                }
            }
            catch (Exception err)
            {
                // The exception is not rethrown; the caller gets dsTarget as it was before this
                // call.
                Tracer.Error(err.StackTrace, err);
            }
            return dsTarget;
        }
    }
}
