/*
 * Builds a WPF tab context menu offering close, close-all and close-others, each backed by an
 * Action that shares the caller's delegate. GetContextMenu gets the actions from CreateActions and
 * turns each into a MenuItem with one-way bindings to its Id, Text, Image and IsVisible. The
 * Action is kept in the item's Tag so that one shared click handler can run it. The single
 * instance is created lazily on first access to Instance.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UFIDA.U8.Portal.Common.Utils;
using UFIDA.U8.Portal.Framework.Actions;

namespace UFIDA.U8.Portal.TabModule
{
    [System.Obsolete]
    internal class TabItemContextMenu
    {
        private static TabItemContextMenu instance;
        private TabItemContextMenu()
        {
        }
        /// <summary>
        /// Creates the instance on the first get and returns that same object on every later get.
        /// </summary>
        public static TabItemContextMenu Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TabItemContextMenu();
                }
                return instance;
            }
        }

        #region 字符串常量

        /// <summary>
        /// These labels are read from the resource class once, when the type is first initialized.
        /// </summary>
        private static string CM_Floating = UFIDA.U8.Portal.TabModule.Resource.TextResource.CM_Floating;
        private static string CM_Dockable = UFIDA.U8.Portal.TabModule.Resource.TextResource.CM_Dockable;
        private static string CM_AutoHide = UFIDA.U8.Portal.TabModule.Resource.TextResource.CM_AutoHide;
        private static string CM_Hide = UFIDA.U8.Portal.TabModule.Resource.TextResource.CM_Hide;
        private static string CM_Close = UFIDA.U8.Portal.TabModule.Resource.TextResource.OneClose;
        private static string CM_AllClose = UFIDA.U8.Portal.TabModule.Resource.TextResource.AllClose;
        private static string CM_OtherClose = UFIDA.U8.Portal.TabModule.Resource.TextResource.OtherClose;
        #endregion

        public ContextMenu GetContextMenu(IActionDelegate dele)
        {
            ContextMenu result = new ContextMenu();
            // A fresh GUID gives each built menu a distinct Name.
            result.Name = System.Guid.NewGuid().ToString();

            MenuItem item;
            foreach (Action action in CreateActions(dele))
            {
                item = GetMenuItem(action);
                if (null != item)
                {
                    result.Items.Add(item);
                }
            }
            DBG.DbgTrace("Menu.open");
            result.IsOpen = true;
            result.IsOpen = false;
            DBG.DbgTrace("Menu.close");
            return result;
        }

        /// <summary>
        /// Returns a new list on each call, always in the order close, close all, close others,
        /// with all three using the same delegate.
        /// </summary>
        public List<Action> CreateActions(IActionDelegate dele)
        {
            List<Action> actions = new List<Action>();

            Action close = new Action("CM_Close", CM_Close, dele);
            actions.Add(close);

            Action allClose = new Action("CM_AllClose", CM_AllClose, dele);
            actions.Add(allClose);

            Action otherClose = new Action("CM_OtherClose", CM_OtherClose, dele);
            actions.Add(otherClose);

            return actions;
        }

        private MenuItem GetMenuItem(Action action)
        {
            MenuItem item = new MenuItem();
            // Each property binds by name to the Action, so the Action must expose Id, Text, Image
            // and IsVisible for the item to show them.
            item.SetBinding(MenuItem.NameProperty, GetBinding("Id", action));
            item.SetBinding(MenuItem.HeaderProperty, GetBinding("Text", action));
            item.SetBinding(MenuItem.IconProperty, GetBinding("Image", action));
            item.SetBinding(MenuItem.VisibilityProperty, GetBinding("IsVisible", action));
            item.Tag = action;
            item.Click += new RoutedEventHandler(menu_Click);
            return item;
        }

        private void menu_Click(object sender, RoutedEventArgs e)
        {
            // Reads back the Action stored in Tag by GetMenuItem; if the Tag holds no Action, the
            // click does nothing.
            Action action = (sender as MenuItem).Tag as Action;
            if (null != action)
            {
                action.Run();
            }
        }

        private System.Windows.Data.Binding GetBinding(string propertyName, object bindSource)
        {
            System.Windows.Data.Binding bind = new System.Windows.Data.Binding();
            bind.Source = bindSource;
            // OneWay means changes on the Action update the menu item, but nothing flows back to
            // the Action.
            bind.Mode = System.Windows.Data.BindingMode.OneWay;
            bind.Path = new System.Windows.PropertyPath(propertyName);
            return bind;
        }
    }
}
