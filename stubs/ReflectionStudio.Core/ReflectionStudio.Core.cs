// 替身：宿主程序的库 ReflectionStudio.Core（文档基类、过滤表格、日志、长操作），没有可用的包。
// 只有本文档调用的成员，宿主程序本身不在这里重写。
namespace ReflectionStudio.Components.UserControls
{
    using System.Collections.Generic;
    using System.Windows.Controls;

    /// <summary>
    /// 宿主程序的文档基类
    /// </summary>
    public class DocumentBase : UserControl
    {
        /// <summary>
        /// 宿主通过它把参数交给文档
        /// </summary>
        public virtual void SetUp(Dictionary<string, object> dicParamater)
        {
        }
    }
}

namespace Labs.Filtering
{
    using System.Windows.Controls;

    /// <summary>
    /// 可过滤的表格
    /// </summary>
    public class FilteringDataGrid : DataGrid
    {
    }
}

namespace ReflectionStudio.Core.Events
{
    using System;

    /// <summary>
    /// 日志：消息写到控制台
    /// </summary>
    public static class Tracer
    {
        public static void Speak(string message)
        {
            Console.WriteLine(message);
        }

        public static void Error(string message, Exception err)
        {
            Console.WriteLine(message + Environment.NewLine + err);
        }
    }
}

namespace ReflectionStudio.Core.Helpers
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// 长操作：从构造到Dispose显示等待光标
    /// </summary>
    public class LongOperation : IDisposable
    {
        public LongOperation(FrameworkElement owner, string message)
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = null;
        }
    }
}
