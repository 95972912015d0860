// 示例宿主：做宿主程序的那一部分，把参数交给文档，放在窗口里显示。
namespace WPFExcelReport
{
    using System;
    using System.Collections.Generic;
    using System.Data.OracleClient;
    using System.Windows;

    static class Program
    {
        /// <summary>
        /// WPF needs the UI thread to be single-threaded apartment; Application.Run and window
        /// creation fail otherwise.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Dictionary<string, object> dicParamater = new Dictionary<string, object>();
            dicParamater["OracleDB"] = new OracleConnection();
            dicParamater["proxy"] = new ObvezoReptServBLClient("OBVEZO.sql");
            dicParamater["User"] = "WANG";
            ArticleTechnic document = new ArticleTechnic();
            // The dictionary has to be filled before SetUp, because SetUp is how the document
            // receives the connection, the service client and the user.
            document.SetUp(dicParamater);
            new Application().Run(new Window { Title = document.Name, Content = document });
        }
    }
}
