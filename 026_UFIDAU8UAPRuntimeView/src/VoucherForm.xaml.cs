/*
 * Form view that applies extended layout XML to the EditWindow controls inside it, runs a named
 * button's attached action in a named EditWindow, and tears itself down. LoadCustomLayout walks
 * items, content and visual children to collect EditWindows, then matches them by Tag against
 * entity ids in the XML. Release detaches the form, releases its content and starts a background
 * thread that forces garbage collection. The Unloaded handler releases the mouse capture that
 * Release takes. A debug tracer and a collection of function shells keyed by voucher function key
 * sit beside the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using UFIDA.U8.UAP.UI;
using UFIDA.U8.ViewModel.Controls;
using UFIDA.U8.ViewModel.Interactivity;

namespace UFIDA.U8.UAP.Runtime.View
{
    public partial class VoucherForm : UFIDA.U8.ViewModel.Controls.View
    {
        /// <summary>
        /// Registered with no metadata, so the default is null, which sends LoadCustomLayout() down
        /// the no-XML path.
        /// </summary>
        public static readonly DependencyProperty ExtendLayoutXmlProperty = DependencyProperty.Register("ExtendLayoutXml", typeof(string), typeof(VoucherForm), null);
        public string ExtendLayoutXml
        {
            get { return (string)GetValue(ExtendLayoutXmlProperty); }
            set { base.SetValue(ExtendLayoutXmlProperty, value); }
        }

        public void LoadCustomLayout()
        {
            LoadCustomLayout(this.ExtendLayoutXml);
        }

        /// <summary>
        /// With XML, each entity element is matched against windows whose Tag text equals its id
        /// attribute, and only the first matching window gets true as the second argument. Without
        /// XML, each distinct Tag is loaded once with null and true: tags A, A, B load the first A
        /// window and the B window and skip the second A.
        /// </summary>
        private void LoadCustomLayout(string customLayoutXml)
        {
            List<EditWindow> ewList = new List<EditWindow>();
            FindEditWindow(ewList, this);
            if (!string.IsNullOrEmpty(customLayoutXml))
            {
                foreach (var entity in XElement.Parse(customLayoutXml).Descendants("entity"))
                {
                    var matched = ewList.Where<EditWindow>(w => w.Tag.ToString() == entity.Attribute("id").Value);
                    foreach (var ew in matched)
                    {
                        ew.LoadExtendLayoutXml(entity, ew==matched.First());
                    }
                }
            }
            else
            {
                List<string> windowIDList = new List<string>();
                foreach (var ew in ewList)
                {
                    if (!windowIDList.Contains(ew.Tag.ToString()))
                    {
                        ew.LoadExtendLayoutXml(null, true);
                        windowIDList.Add(ew.Tag.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first collection: an ItemsControl is searched through its Items, a ContentControl
        /// through its Content, and anything else through its visual children. A found EditWindow
        /// is added but not searched further, and an item or content that is not a DependencyObject
        /// ends that branch.
        /// </summary>
        private void FindEditWindow(List<EditWindow> list, DependencyObject element)
        {
            if (element is ItemsControl)
            {
                ItemsControl ic = element as ItemsControl;
                foreach (var item in ic.Items)
                {
                    if (item is EditWindow)
                        list.Add(item as EditWindow);
                    else if (item is DependencyObject)
                        FindEditWindow(list, item as DependencyObject);
                }
            }
            else if (element is ContentControl)
            {
                ContentControl conctrol = element as ContentControl;
                if (conctrol.Content != null)
                {
                    if (conctrol.Content is EditWindow)
                    {
                        list.Add(conctrol.Content as EditWindow);
                        return;
                    }
                    if (conctrol.Content is DependencyObject)
                    {
                        FindEditWindow(list, conctrol.Content as DependencyObject);
                        return;
                    }
                }
            }
            else
            {
                int count = VisualTreeHelper.GetChildrenCount(element);
                for (int index = 0; index < count; index++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(element, index);
                    if (child is EditWindow)
                        list.Add(child as EditWindow);
                    else 
                        FindEditWindow(list, child);
                }
            }
        }

        /// <summary>
        /// Created lazily, so assigning null just makes the next get create a fresh empty
        /// collection.
        /// </summary>
        public VoucherFunctionShellCollection VoucherFunctionShells
        {
            get
            {
                if (_voucherFunctionShells == null)
                    _voucherFunctionShells = new VoucherFunctionShellCollection();
                return _voucherFunctionShells;
            }
            set
            {
                _voucherFunctionShells = value;
            }
        }

        private VoucherFunctionShellCollection _voucherFunctionShells;
        /// <summary>
        /// Builds the window name from the id with hyphens turned into underscores, so "a-b"
        /// becomes "Window_a_b". It then finds the button named functionKey in that window's name
        /// scope and runs its attached trigger action. A missing window, button or action returns
        /// silently.
        /// </summary>
        public void ShellEditWindowAction(string windowId, string functionKey)
        {
            string groupName = string.Format("Window_{0}", windowId.Replace("-", "_"));
            EditWindow window = this.FindName(groupName) as EditWindow;
            if (window == null)
                return;
            
            ButtonBase buttonBase = window.FindName(functionKey) as ButtonBase;
            if (buttonBase == null)
                return;
            else
            {
                UFIDA.U8.ViewModel.Interactivity.TriggerAction ta = Interaction.GetAction(buttonBase);
                if (ta != null)
                    Interaction.ExecuteAction(ta);
            }
        }

        public VoucherForm()
        {
            InitializeComponent();
            // Pairs with Release, which captures the mouse; the capture is given up once the form
            // leaves the tree.
            this.Unloaded += VoucherForm_Unloaded;
        }

        void VoucherForm_Unloaded(object sender, RoutedEventArgs e)
        {
            this.ReleaseMouseCapture();
        }

        public void Release()
        {
            // Any exception from detaching or releasing is swallowed, so the caller gets no error
            // when a release fails.
            try
            {
                this.CaptureMouse();
                // Detaches the form only when its parent is a ContentControl; other parents keep
                // it.
                if (this.Parent != null &&
                    this.Parent is ContentControl)
                    ((ContentControl)this.Parent).Content = null;
                ReleaseItem(this.Content);
                CollectGC();
            }
            catch
            { 
            }
        }

        /// <summary>
        /// Runs on a new thread so Release returns at once. The thread does two full collections
        /// with a finalizer wait between them, each preceded by a half-second pause.
        /// </summary>
        private static void CollectGC()
        {
            ThreadStart t = new ThreadStart(() =>
                {
                    DBG.DbgTrace("UAP RELEASE DEBUG:GC COLLECTED");
                    System.Threading.Thread.Sleep(500);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    System.Threading.Thread.Sleep(500);
                    GC.Collect();
                });
            Thread thread = new Thread(t);
            thread.Start();
        }
    }

    class DBG
    {
        static DBG()
        {
            try
            {
                isDebug = Convert.ToBoolean(System.Windows.Browser.HtmlPage.Window.Invoke("isDebug"));
            }
            catch
            { 
            }
            finally
            {
                isDebug = false;
            }
        }

        private static bool isDebug;

        /// <summary>
        /// Writes only when isDebug is set. With no args the format text is logged as is, so braces
        /// in it are not treated as placeholders.
        /// </summary>
        public static void DbgTrace(string format, params object[] args)
        {
            if (!isDebug)
                return;
            if (args.GetLength(0) == 0)
            {
                System.Diagnostics.Debugger.Log(0, null, format);
            }
            else
            {
                System.Diagnostics.Debugger.Log(0, null, string.Format(format, args));
            }
        }
    }

    /// <summary>
    /// Holds three strings; the collection below keys it by VoucherFunctionKey.
    /// </summary>
    public class VoucherFunctionShell
    {
        public string WindowID { get; set; }
        public string VoucherFunctionKey { get; set; }
        public string EditWindowFunctionKey { get; set; }
    }

    public class VoucherFunctionShellCollection : System.Collections.ObjectModel.KeyedCollection<string, VoucherFunctionShell>
    {
        /// <summary>
        /// Items are keyed by VoucherFunctionKey, so adding a second shell with the same key throws
        /// ArgumentException.
        /// </summary>
        protected override string GetKeyForItem(VoucherFunctionShell item)
        {
            return item.VoucherFunctionKey;
        }
    }
}
