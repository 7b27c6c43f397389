/*
 * Keeps a stack of the modal windows opened for portal tab pages. OpenModalEditor shows a page's
 * content in a new Form sized from the application's main window. It then raises Loaded, marks the
 * page modal, and pushes a record that becomes CurrentWindow. When a form closes, PageCloseRequest
 * subscribers can return true to leave the stack as it is. Otherwise the top record is popped and
 * the one below it becomes CurrentWindow. The shared Instance is the only way to reach the
 * manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using UFIDA.U8.Controls;
using UFIDA.U8.Portal.Framework;
using UFIDA.U8.Portal.Framework.Internals;

namespace UFIDA.U8.Portal.ModalPage
{
    public class ModalPageManager
    {
        /// <summary>
        /// 模式对话框加载完毕时触发
        /// </summary>
        public event ModalWindowLoaded Loaded;
        /// <summary>
        /// 模式对话框请求关闭时触发
        /// </summary>
        public event PageCloseRequestDelegate PageCloseRequest;
        /// <summary>
        /// 模式对话框加载完毕委托。
        /// </summary>
        /// <param name="tabPage"></param>
        public delegate void ModalWindowLoaded(ITabPage tabPage);
        /// <summary>
        /// 模式对话框——模式对话框请求关闭委托
        /// </summary>
        /// <param name="e"></param>
        /// <returns>Cancle</returns>
        public delegate bool PageCloseRequestDelegate(CloseRequestEventArgs e);
        public void RegisterEvent()
        {
        }

        /// <summary>
        /// 用于参照、U8In界面引用
        /// </summary>
        public ModalWindow CurrentWindow { get; set; }
        /// <summary>
        /// 模式对话窗口列表,当有关闭事件时弹出栈，展示下一个栈中对象
        /// </summary>
        protected Stack<ModalWindow> windowList;
        /// <summary>
        /// Creates the stack on first use so callers never see null.
        /// </summary>
        protected Stack<ModalWindow> WindowList
        {
            get
            {
                if (windowList == null)
                {
                    windowList = new Stack<ModalWindow>();
                }
                return windowList;
            }
        }
       
        /// <summary>
        /// This is the minimum form width; SetSizeStyle uses the larger of this value and the main
        /// window's width minus 200.
        /// </summary>
        private double Width = 800;
        private double Height = 650;
        /// <summary>
        /// 打开模式对话框
        /// </summary>
        /// <param name="page"></param>
        public void OpenModalEditor(ITabPage page)
        {
            // The form is already visible here, so Loaded handlers run after the window is on
            // screen.
            Form window = ShowWindow(page);
            if (Loaded != null)
            {
                Loaded.Invoke(page);
            }
            //页面处于模式对话框状态
            page.IsModal = true;
            ModalWindow modalWindow = new ModalWindow()
            {
                MenuId = page.MenuID,
                Page = page,
                Window = window
            };
            CurrentWindow = modalWindow;
            // Pushing makes this window the top of the stack; ActivedNextModal relies on this
            // order to fall back to the window opened before it.
            WindowList.Push(modalWindow);
        }

        #region 展示模式对话框窗口
        /// <summary>
        /// 展示模式对话框功能
        /// </summary>
        /// <param name="t">模式对话框参数对象</param>
        /// <returns>模式对话框窗口</returns>
        private Form ShowWindow(ITabPage t)
        {
            Form form = null;
            if (form == null)
            {
                form = new Form();
            }
            // The size is set before Show so the form opens at its final size, while the content
            // is assigned after showing.
            SetSizeStyle(t.Content, form);
            form.Show();
            form.Content = t.Content;
            //模式窗口关闭事件
            form.Closed += childForm_Closed;
            //模式窗口关闭请求事件
            form.Closing += childForm_Closing;
            form.Title = t.Title;

            return form;
        }
        #endregion

        #region 模式对话框回调函数
        private void childForm_Closing(object sender, CancelEventArgs e)
        {
        }

        private void childForm_Closed(object sender, EventArgs e)
        {
            if (PageCloseRequest != null)
            {
                // The page reported is CurrentWindow's, the top of the stack, and is not derived
                // from sender.
                CloseRequestEventArgs closeRequestEventArgs = new CloseRequestEventArgs(CurrentWindow.Page);
                // With several subscribers, Invoke returns only the last handler's result; true
                // leaves both the stack and CurrentWindow unchanged.
                bool ret = PageCloseRequest.Invoke(closeRequestEventArgs);
                if (ret == false)
                {
                    ActivedNextModal();
                }
            }
            else
            {
                ActivedNextModal();
            }
        }
        #endregion

        #region 激活下一个模式对话框
        private void ActivedNextModal()
        {
            // Pop throws InvalidOperationException on an empty stack, so this expects a window to
            // have been pushed; once the stack is empty, CurrentWindow becomes null.
            WindowList.Pop();
            if (WindowList.Count != 0)
            {
                ModalWindow window = WindowList.Peek();
                CurrentWindow = window;
            }
            else
            {
                CurrentWindow = null;
            }
        }
        #endregion

        #region 私有方法
        private void SetSizeStyle(object panel, Form from)
        {
            // The page content must be a Panel, or this cast throws InvalidCastException.
            Panel viewPanel = (Panel)panel;
            // For example, a 1200 by 900 main window gives width max(800, 1000) = 1000 and height
            // max(650, 700) = 700, while a smaller main window keeps 800 by 650.
            double height = Math.Max(this.Height, Application.Current.MainWindow.ActualHeight - 200);
            double width = Math.Max(this.Width, Application.Current.MainWindow.ActualWidth - 200);
            viewPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            viewPanel.VerticalAlignment = VerticalAlignment.Stretch;

            from.Width = width;
            from.Height = height;
            from.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            from.VerticalAlignment = VerticalAlignment.Stretch;
        }
        #endregion

        #region 单例
        private static ModalPageManager instance;
        private ModalPageManager()
        {
        }
        /// <summary>
        /// Created on first access; the private constructor leaves this property as the only way to
        /// obtain the manager.
        /// </summary>
        public static ModalPageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ModalPageManager();
                }
                return instance;
            }
        }
        #endregion
    }
}
