/*
 * Wraps one business data model for the UI layer. The constructor picks the data model class from
 * the parameter's model type and builds view states only for vouchers. It then wraps each business
 * entity in a UIDataSource that points back to this object. State commands, refreshing and copying
 * pass straight through to the data model. Navigation data and extension results come from outside
 * handlers, through two events that this class raises and whose return values or written results
 * it hands back to callers.
 */
using System.Collections.Generic;
using UFIDA.U8.UAP.Runtime.BizModel;
using UFIDA.U8.UAP.UI.Runtime.Model;
using UFIDA.U8.Edit.Data;
using UFIDA.U8.UAP.Runtime.Common;
using UFIDA.U8.Silverlight.DataSet;
using UFIDA.U8.ViewModel.States;

namespace UFIDA.U8.UAP.Runtime.UIModel
{
    /// <summary>
    /// UI层面的Model基类
    /// </summary>
    public class UIModelBase
    {
        /// <summary>
        /// 获取导航区数据事件
        /// </summary>
        public event QueryNavigateDataDelegate QueryNavigateDataEventHandler;

        /// <summary>
        /// 激发针对BizModel的各种扩展代理函数
        /// </summary>       
        public event ExcuteExtendModelDelegate ExtendModelDelegateEventHandler;

        /// <summary>
        /// 老式的模型运行时实例
        /// </summary>
        public Voucher OldRuntimeModelObj
        {
            get { return _oldRuntimeModelObj; }
            set { _oldRuntimeModelObj = value; }
        }
        
        /// <summary>
        /// 所有的数据源
        /// </summary>
        public ObservableKeyedCollection<string, UIDataSource> DataSources
        {
            get { return _dataSources; }
            set { _dataSources = value; }
        }

        /// <summary>
        /// 与单据相关的视图状态
        /// </summary>
        public IList<ViewState> ViewStates
        {
            get { return _viewStates; }
        }        

        /// <summary>
        /// 对应的数据模型对象
        /// </summary>
        public BizModelBase DataModel
        {
            get { return _dataModel; }
        }

        #region 成员变量

        private BizModelBase _dataModel = null;
        /// <summary>
        /// Data sources are keyed by their EntityId, one per business entity of the data model.
        /// </summary>
        private ObservableKeyedCollection<string, UIDataSource> _dataSources = new ObservableKeyedCollection<string, UIDataSource>("EntityId");
        private Voucher _oldRuntimeModelObj = null;
        /// <summary>
        /// Stays null unless the model type is Voucher, so ViewStates returns null for every other
        /// model type.
        /// </summary>
        private IList<ViewState> _viewStates = null;

        #endregion

        #region 构造函数

        /// <summary>
        /// 以实例化惟一的数据模型参数为参数构造单据
        /// </summary>
        /// <param name="bizModelParamter">数据模型类</param>
        /// <param name="dataSource">数据包对象</param>
        public UIModelBase(BizModelParameter bizModelParamter, DataSet dataSource)
        {
            // Voucher models get the voucher-specific business class plus view states; any other
            // type falls back to BizModelBase with no view states.
            switch (bizModelParamter.BizModelType)
            {
                case BizModelTypeEnum.Voucher:
                    _dataModel = new VoucherBizModel(bizModelParamter, dataSource);
                    var uiModelStates = new UIModelStateBase(bizModelParamter);                    
                    _viewStates = uiModelStates.UIModelStates;
                    break;
                default:
                    _dataModel = new BizModelBase(bizModelParamter, dataSource);
                    break;
            }

            // Must run after the switch, because the data sources are built from the entities of
            // the data model created there.
            RefreshDataSources();
        }

        #endregion

        /// <summary>
        /// 初始化数据源
        /// </summary>
        private void RefreshDataSources()
        {
            // Clearing first makes a rebuild replace the existing sources instead of appending
            // duplicates.
            this._dataSources.Clear();
            UIDataSource ds;
            foreach (BizEntity bizEntity in _dataModel.BizEntities.Values)
            {
                ds = new UIDataSource(bizEntity);
                // The back-reference lets each data source reach this UI model and its events.
                ds.UIModel = this;
                _dataSources.Add(ds);
            }
        }

        /// <summary>
        /// 刷新，将使用dataSource替换后台的数据模型
        /// </summary>
        /// <param name="dataSource">数据集对象</param>
        public void Refresh(DataSet dataSource)
        {
            // Only the data model is refreshed; the data sources built in the constructor are not
            // rebuilt here.
            _dataModel.Refresh(dataSource);
        }

        #region 单据状态控制(在UIModel上直接调用)

        /// <summary>
        /// These state commands forward to the data model with no checks of their own.
        /// </summary>
        public void AddNew()
        {
            _dataModel.AddNew();
        }

        public void Modify()
        {
            _dataModel.Modify();
        }

        public void Abondon()
        {
            _dataModel.Abondon();
        }

        #endregion

        /// <summary>
        /// 复制输出。不改变当前状态
        /// </summary>
        /// <param name="needResetVoucherInfo">是否需要重置单据头信息（单据号码，制单人，制单时间）</param>
        /// <returns>数据集对象</returns>
        public DataSet CopyData(bool needResetVoucherInfo)
        {
            // The flag decides whether header details such as number, maker and time are reset in
            // the returned copy.
            return _dataModel.CopyData(needResetVoucherInfo);
        }

        #region 导航区的数据获取

        /// <summary>
        /// 获取导航区里的数据
        /// </summary>
        /// <param name="tableName">要导航的数据表名称</param>
        /// <param name="wherePart">查询SQL</param>
        /// <returns>数据表</returns>
        public DataTable GetNavigateData(string tableName, string wherePart)
        {
            // Default result is an empty table named after tableName, returned when the model is
            // not a query voucher or no handler is attached.
            var dataTable = new DataTable(tableName);
            var voucherBizModel = DataModel as VoucherBizModel;
            if (voucherBizModel != null)
            {
                // Only vouchers of the Queries type ask the handler; every other model gets the
                // empty table.
                if (voucherBizModel.VoucherType == VoucherTypeEnum.Queries && QueryNavigateDataEventHandler != null)
                {
                    // The handler's return value replaces the empty table outright, so a handler
                    // that returns null makes this method return null.
                    dataTable = QueryNavigateDataEventHandler(this,
                       new QueryNavigateDataEventArgs
                       {
                           QueryTableName = tableName,
                           QueryWherePart = wherePart
                       });
                }
            }

            return dataTable;
        }
        #endregion

        /// <summary>
        /// 在回调中，激活对BizModel的扩展函数
        /// </summary>
        public object ExcuteExtendViewModelDelegate(ExtendModelDelegateType delegateType, object delegateArgs)
        {
            // The same args object is passed to the handler so it can write EventResultObj back
            // for this method to return.
            var eventArgs = new ExtendModelDelegateEventArgs
            {
                DelegateType = delegateType,
                EventArgsObj = delegateArgs
            };
            // With no subscriber the result stays null.
            if (ExtendModelDelegateEventHandler != null)
            { 
                //调用扩展委托
                ExtendModelDelegateEventHandler(this, eventArgs);
            }

            // With several subscribers, the value from the last handler that set EventResultObj is
            // the one returned.
            return eventArgs.EventResultObj;
        }

    }
}
