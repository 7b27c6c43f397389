using System;
using System.Collections.Generic;
using UFIDA.U8.Silverlight.DataSet;

namespace UFIDA.U8.UAP.Runtime.BizModel
{
    /// <summary>
    /// The UI observer of a business entity (UIDataSource): the entity calls it on every change of
    /// its rows, cells and current row.
    /// </summary>
    public interface IUIDataSource
    {
        object ActiveRowKey { get; set; }

        void ClearData();

        void CopyRows(List<string> sourceRowKeys);

        void BizEntityRowAddHandler(BizEntity entity, BizEntityRow rowArgs);

        void BizEntityRowRemoveHandler(BizEntity entity, BizEntityRow rowArgs);

        void BizEntityCellChangeHandler(BizEntity entity, BizEntityCell cellArgs);

        void BizEntityPropertyChangeHandler(BizEntity entity, BizEntityCell cellArgs, string propertyName);

        void BizEntityDataChangeHandler(BizEntity entity);

        void BizEntityRowCheckHandler(RowCheckArgs args);

        void UIModelCellValueChanged(BizEntity entity, UAPValueChangeEventArgs e);

        void RefreshUIObserver(List<DataRow> dataSource);

        void SetActiveKey(string activeKeyValue);

        void SetCurrentRow(string rowKey);
    }

    /// <summary>
    /// A cell of an entity changed value.
    /// </summary>
    public class UAPValueChangeEventArgs : EventArgs
    {
        public string EntityID { get; set; }

        public string RowKey { get; set; }

        public string ColumnName { get; set; }

        public string OldValue { get; set; }

        public string NewValue { get; set; }
    }

    /// <summary>
    /// A row of an entity was checked (true) or unchecked.
    /// </summary>
    public class RowCheckArgs
    {
        public string RowKey { get; set; }

        public bool RowCheckState { get; set; }
    }
}
