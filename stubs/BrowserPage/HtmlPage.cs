// Stand-in for the browser page that hosts the Silverlight client (System.Windows.Browser), which
// nothing here serves: the host (a portal host stand-in, or a test) registers the page's script
// functions and properties by name, and the client's calls reach them.
using System;
using System.Collections.Generic;

namespace System.Windows.Browser
{
    public class ScriptObject
    {
        private readonly Dictionary<string, Func<object[], object>> functions = new Dictionary<string, Func<object[], object>>();
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        private readonly PageDispatcher dispatcher = new PageDispatcher();

        public PageDispatcher Dispatcher { get { return dispatcher; } }

        public void RegisterFunction(string name, Func<object[], object> function)
        {
            functions[name] = function;
        }

        public object Invoke(string name, params object[] args)
        {
            Func<object[], object> function;
            if (!functions.TryGetValue(name, out function))
                throw new InvalidOperationException("The page has no function " + name + ".");
            return function(args ?? new object[0]);
        }

        public object GetProperty(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) ? value : null;
        }

        public void SetProperty(string name, object value)
        {
            properties[name] = value;
        }
    }

    /// <summary>The page's UI thread: the stand-in page has none of its own, so work runs at once.</summary>
    public class PageDispatcher
    {
        public void BeginInvoke(Action action)
        {
            action();
        }
    }

    public class HtmlWindow : ScriptObject
    {
    }

    public static class HtmlPage
    {
        private static readonly HtmlWindow window = new HtmlWindow();

        public static HtmlWindow Window { get { return window; } }
    }
}

namespace UFIDA.U8.Portal.Framework.Utils
{
    /// <summary>The portal framework's bridge to the hosting page's script functions.</summary>
    public static class HtmlProxy
    {
        public static object Invoke(string function, params object[] args)
        {
            return System.Windows.Browser.HtmlPage.Window.Invoke(function, args);
        }
    }
}
