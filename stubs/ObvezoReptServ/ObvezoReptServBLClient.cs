// 替身：报表服务 ObvezoReptServ 的客户端。公司的报表服务和它背后的Oracle数据库这里都没有，
// 查询改在内存中的SQLite数据库（附加为OBVEZO）上执行，数据来自SQL脚本文件。
namespace WPFExcelReport
{
    using System.Data;
    using System.Data.OracleClient;
    using System.IO;
    using System.Text.RegularExpressions;
    using Mono.Data.Sqlite;

    /// <summary>
    /// 报表服务客户端
    /// </summary>
    public class ObvezoReptServBLClient
    {
        SqliteConnection sqlConnection;

        /// <summary>
        /// 打开内存数据库，附加OBVEZO，执行脚本
        /// </summary>
        public ObvezoReptServBLClient(string ScriptFile)
        {
            sqlConnection = new SqliteConnection("Data Source=:memory:");
            sqlConnection.Open();
            using (SqliteCommand sqlCommand = sqlConnection.CreateCommand())
            {
                sqlCommand.CommandText = "ATTACH DATABASE ':memory:' AS OBVEZO;" + File.ReadAllText(ScriptFile);
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行查询，参数按名称绑定，结果作为一个表返回
        /// </summary>
        public DataSet GetData(OracleCommand orlCommand)
        {
            DataSet dsResult = new DataSet();
            using (SqliteCommand sqlCommand = sqlConnection.CreateCommand())
            {
                // SQLite没有RowNum，用rowid代替
                sqlCommand.CommandText = Regex.Replace(orlCommand.CommandText, @"\bRowNum\b", "rowid", RegexOptions.IgnoreCase);
                foreach (OracleParameter orlParameter in orlCommand.Parameters)
                {
                    sqlCommand.Parameters.AddWithValue(":" + orlParameter.ParameterName, orlParameter.Value);
                }
                new SqliteDataAdapter(sqlCommand).Fill(dsResult);
            }
            return dsResult;
        }
    }
}
