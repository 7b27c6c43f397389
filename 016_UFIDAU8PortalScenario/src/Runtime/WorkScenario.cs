/*
 * Serves as the base for a portal business scenario, which subclasses complete by implementing
 * DoAction. Views, ID, Name, type, message queue and subscribing directory are all read from or
 * written to one ScenarioEntity, so replacing that entity changes all of them together. Editors
 * are first registered into a dictionary keyed by Id, which also binds them to this scenario and
 * subscribes them to their listed message types. OpenEditor then looks up a registered editor,
 * asks ScenarioContainer for its control, and shows the scenario through ScenarioManager only when
 * a control comes back. Published messages are handed on to the entity.
 */
#region using
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Collections.Generic;

using UFIDA.U8.Portal.Framework.MainFrames;
using UFIDA.U8.Portal.Framework.Viewers;
using UFIDA.U8.Portal.Framework.Internals;
using UFIDA.U8.Portal.Scenario.Common;
using UFIDA.U8.Portal.Scenario.Common.Entities;
using UFIDA.U8.Portal.Common.Communication;
using UFIDA.U8.Portal.Common.Utils;

using Microsoft.Practices.Composite.Events;
using UFIDA.U8.Portal.Framework;
#endregion

namespace UFIDA.U8.Portal.Scenario.Runtime
{
    /// <summary>
    /// 业务场景实现类，继承于此类以实现自定义的业务场景。
    /// </summary>
    public abstract class WorkScenario : IScenario
    {
        #region IScenario 成员
        /// <summary>
        /// 把业务场景的内容包装为业务场景实体，然后在业物场景之间传递，以实现登录功能，
        /// 主要用于 Session 信息传递。
        /// </summary>
        public ScenarioEntity ScenarioEntity
        {
            get
            {
                // The backing field starts as a new ScenarioEntity, so the delegating properties
                // below work before any entity is assigned, unless the setter is given null.
                return m_ScenarioEntity;
            }
            set
            {
                m_ScenarioEntity = value;
            }
        }

        public System.Collections.IList Views
        {
            get
            {
                // There is no local copy, so a read after ScenarioEntity is replaced returns the
                // new entity's list.
                return ScenarioEntity.Views;
            }
            set
            {
                ScenarioEntity.Views = value;
            }
        }
        /// <summary>
        /// 表示业务场景对应的功能 ID
        /// </summary>
        public string MenuID
        {
            get
            {
                // The backing field starts as string.Empty, so an unset MenuID reads as "" rather
                // than null.
                return menuId;
            }
            set
            {
                menuId = value;
            }
        }
       

        /// <summary>
        /// 对于有多级导航的情况，该属性可用于存储该场景从属于那个一级导航菜单
        /// </summary>
        public string SubSystem { get; set; }

        private bool isMutilAccount;
        /// <summary>
        /// 该业务场景是否关联到多账套登录
        /// </summary>
        public bool IsMutilAccount
        {
            get { return isMutilAccount; }
            set { isMutilAccount = value; }
        }

        private object mutilAccountLoginObj;
        /// <summary>
        /// 存储多账套登录的信息
        /// </summary>
        public object MutilAccountLoginObj
        {
            get { return mutilAccountLoginObj; }
            set { mutilAccountLoginObj = value; }
        }

        /// <summary>
        /// 显示视图
        /// </summary>
        /// <param name="viewID"></param>
        public virtual void ShowView(string viewID)
        {
        }
        /// <summary>
        /// 隐藏视图
        /// </summary>
        /// <param name="viewID"></param>
        public virtual void HideView(string viewID)
        {
        }

        public string ID
        {
            // This is read-only here, so the ID can change only through the entity.
            get { return ScenarioEntity.ID; }
        }

        public string Name
        {
            get { return ScenarioEntity.Name; }
        }

        public bool FirstLayout { get; set; }
        /// <summary>
        /// 打开指定的编辑器
        /// </summary>
        /// <param name="editorId">要打开的编辑器</param>
        /// <param name="input">编辑器对应的元素</param>
        /// <returns>编辑器，用于设置该编辑器的一些属性</returns>
        public virtual IEditorPart OpenEditor(string editorId, object input)
        {
            // The base overload opens nothing and returns null unless a subclass overrides it.
            return null;
        }

        public virtual IEditorPart OpenEditor(string editorId, object input, string menuID, bool fromUserClick, bool isModal)
        {
            // The editor must already be registered, because the dictionary indexer throws
            // KeyNotFoundException for an unknown Id before anything is opened.
            IEditorPart editor = GetEditorPart(editorId);
            DBG.DbgTrace(" begin OpenEditor ");
            // ScenarioContainer must be assigned before this call, since it is dereferenced
            // directly.
            Control control = ScenarioContainer.OpenEditor(editor, input);
            DBG.DbgTrace("end OpenEditor");
            //编辑器控件不为空，才可以创建新的工作空间显示，否则为空说明编辑器不支持自定义的编辑器控件
            if (control != null)
            {
                DBG.DbgTrace("bein ShowWorkScenario");
                // The menuID argument is passed on here, not the MenuID property of this scenario.
                ScenarioManager.Instance.ShowWorkScenario(this, menuID, editor, input, fromUserClick, isModal);
                DBG.DbgTrace("end ShowWorkScenario");
            }
            // The editor is returned even when the container gave no control, in which case
            // nothing was shown.
            return editor;
        }
        #endregion

        #region IMessageExchanger 成员
        public IEventAggregator EventAggregator
        {
            get;
            set;
        }

        /// <summary>
        /// 发布消息，在当前业务场景和其子业务场景中发布一则消息
        /// 业物场景会将消息转发到该业务场景子编辑器以及其子业务场景中
        /// 但消息交换器只关心到了业务场景级别
        /// </summary>
        /// <param name="message">消息内容</param>
        /// <returns>消息处理后的返回信息<code>true</code>表示后续的控制器<code>IViewPart</code>
        /// 不进行处理</returns>
        public bool PublishMessage(IMessage message)
        {
            // A message rejected by the filter is reported as handled (true), so later IViewPart
            // controllers skip it and the entity never sees it.
            if (!FilterMessage(message))
            {
                return true;
            }

            // The entity's return value decides whether later controllers still process the
            // message.
            return ScenarioEntity.PublishMessage(message);
        }

        private bool FilterMessage(IMessage message)
        {
            return true;
        }


        /// <summary>
        /// 订阅消息
        /// </summary>
        /// <param name="message"></param>
        public void Subscribe(string message)
        {
            // Every registered editor that lists the message type among its subscriptions is put
            // into the scenario's subscribing directory, which the exchanger delivers to.
            foreach (IEditorPart part in EditorParts.Values)
            {
                // Matching compares each listed entry's ToString() with the message name and skips
                // null entries. For example, if editors A and B both list "Save",
                // Subscribe("Save") passes both of them to Add.
                IMessageSubscriber subscriber = part as IMessageSubscriber;
                if (subscriber != null && subscriber.SubscribingList != null
                    && subscriber.SubscribingList.Collection.Exists(t => t != null && t.ToString() == message))
                {
                    SubscribingDirectory.Add(message, subscriber);
                }
            }
        }
        
        #endregion

        /// <summary>
        /// 存储该场景中的所有编辑器
        /// </summary>
        protected Dictionary<string, IEditorPart> EditorParts
        {
            get
            {
                return m_EditorParts;
            }
        }
        /// <summary>
        /// 注册编辑器，把某个编辑器注册到业务场景中
        /// </summary>
        /// <param name="part">要注册的编辑器</param>
        public void RegisterEditor(IEditorPart part)
        {
            (part as AbstractPart).Scenario = this;
            (part.Site as Site).Advisor = ScenarioMiner.PortalAdvisor;
            (part.Site as Site).MainFrame = ScenarioMiner.PortalAdvisor.MainFrame;
            // By this point the part is already bound to this scenario and the portal advisor.
            // That binding requires the part to be an AbstractPart with a Site of type Site,
            // because otherwise the as-casts yield null and the assignment throws. A part whose Id
            // is already present is still bound but is neither stored nor subscribed again.
            if (EditorParts.ContainsKey(part.Id) == false)
            {
                // The part is added before its subscriptions are processed, so that the scan in
                // Subscribe finds this new editor as well.
                EditorParts.Add(part.Id, part);
                IMessageSubscriber subscriber = part as IMessageSubscriber;
                if (subscriber != null && subscriber.SubscribingList != null)
                {
                    foreach (object messageType in subscriber.SubscribingList.Collection)
                    {
                        // Subscribe runs once for each listed type and rescans every registered
                        // editor, including ones registered earlier.
                        Subscribe(messageType.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// 获取某个视图，当前总是返回空
        /// </summary>
        /// <param name="viewId">视图编号</param>
        /// <returns>null</returns>
        public IViewPart GetViewPart(string viewId)
        {
            return null;
        }

        /// <summary>
        /// 获取某个编辑器
        /// </summary>
        /// <param name="editorId">编辑器编号</param>
        /// <returns>对应的编辑器</returns>
        public IEditorPart GetEditorPart(string editorId)
        {
            // A null editorId throws ArgumentNullException and an unregistered one throws
            // KeyNotFoundException; neither case returns null.
            return EditorParts[editorId];
        }

        /// <summary>
        /// 业物场景容器属性
        /// 由 ManiFrame 自动赋值
        /// </summary>
        public IScenarioContainer ScenarioContainer { get; set; }

        /// <summary>
        /// 子业务场景的容器，由 ManiFrame 自动赋值
        /// </summary>
        public ITabPage TabPage { get; set; }
        /// <summary>
        /// 当前业物场景可视化，在指定的容器上显示。
        /// </summary>
        public virtual void Show()
        {

        }
        /// <summary>
        /// 是否为设计时环境
        /// </summary>
        public bool AtDesignTime { get; set; }

        /// <summary>
        /// 获取当前业务场景的类型
        /// </summary>
        public ScenarioType ScenarioType
        {
            get
            {
                // The type comes straight from the entity, and the scenario has no setter for it.
                return ScenarioEntity.Type;
            }
        }

        /// <summary>
        /// 存储该业务场景对应的 ToolBarContainer
        /// </summary>
        public IToolBarContainer ToolBarContainer
        {
            get
            {
                return m_ToolbarContainer;
            }
            set
            {
                m_ToolbarContainer = value;
            }
        }

        /// <summary>
        /// 返回该业务场景的消息队列
        /// </summary>
        public Queue<dynamic> MessageQueue
        {
            get
            {
                // The queue belongs to the entity, so assigning it replaces the entity's queue for
                // every holder of that entity.
                return ScenarioEntity.MessageQueue;
            }
            set { ScenarioEntity.MessageQueue = value; }
        }

        public SubscribingDirectory SubscribingDirectory
        {
            get
            {
                // Subscribe writes into this directory, so replacing it or the entity drops the
                // subscriptions made earlier.
                return ScenarioEntity.SubscribingDirectory;
            }
            set { ScenarioEntity.SubscribingDirectory = value; }
        }

        public virtual void AutoSaveLayout()
        {

        }
        /// <summary>
        /// 场景执行业务逻辑的方法，主要和各个视图相互配合，以
        /// 实现业务逻辑。该方法由 <c>IViewPart</c> 中按钮事件触发
        /// 业务逻辑主要有业务场景 ID 确定。
        /// </summary>
        /// <param name="actionType">表述当前触发事件的类型</param>
        /// <returns>如果成功执行则返回 true,否则返回 false</returns>
        public abstract bool DoAction(string actionType);
        
        #region 私有变量定义
        /// <summary>
        /// The default comparer makes lookups by editor Id ordinal and case-sensitive.
        /// </summary>
        System.Collections.Generic.Dictionary<string, IEditorPart> m_EditorParts = new Dictionary<string, IEditorPart>();

        string menuId = string.Empty;
        /// <summary>
        /// Each scenario creates its own toolbar container up front, which the setter can replace.
        /// </summary>
        IToolBarContainer m_ToolbarContainer = new Framework.Viewers.ToolBarContainer();
        /// <summary>
        /// This default instance is what makes ID, Name and the other delegating properties usable
        /// right after construction.
        /// </summary>
        ScenarioEntity m_ScenarioEntity = new ScenarioEntity();
        #endregion
    }
}
