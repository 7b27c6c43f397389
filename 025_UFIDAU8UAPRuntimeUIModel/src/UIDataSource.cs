/*
 * Adapts a BizEntity's row table to the editor's data-source interfaces. The constructor registers
 * this object as the entity's UIObserver and copies the base table's rows into a private list. The
 * entity then calls the Biz* handlers, which keep that list in step and raise SourceRowAdd,
 * SourceRowRemoved, SourceDataChanged, SourceDataReset or UIPropertyChanged for the editor. The
 * editor reads by row index into the list. Writes by index are turned into a primary-key value and
 * passed to BizEntity.SetValue, without touching the list directly. Column metadata is built once
 * on first read, and edits made to it are copied back onto the entity's columns. The current row
 * is kept on the legacy Business object, which is found through UIModel and the entity ID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using UFIDA.U8.Edit.Data;
using UFIDA.U8.Silverlight.DataSet;
using UFIDA.U8.UAP.Runtime.BizModel;
using UFIDA.U8.UAP.UI.Runtime.Model;
using UFIDA.U8.UAP.Runtime.Common;

namespace UFIDA.U8.UAP.Runtime.UIModel
{
    /// <summary>
    /// 兼容老版本编辑适配器的数据源
    /// </summary>
    public class UIDataSource : IEditDataSource, INotifyPropertyChanged, IUIDataSource, IEditRowDataProvider
    {
        /// <summary>
        /// The wrapped entity, set once in the constructor; every property and handler dereferences
        /// it, so it must not be null.
        /// </summary>
        private BizEntity _bizEntity;
        /// <summary>
        /// Rows in the order the editor sees them. Row indexes passed to GetData, GetHiddenData,
        /// GetRowData and SetData are positions in this list, not in the base table. The row add
        /// and remove handlers keep it in step, and RefreshUIObserver replaces it.
        /// </summary>
        private List<DataRow> _dataSource;
        /// <summary>
        /// Cache for Columns; it stays null until Columns is first read.
        /// </summary>
        private ObservableCollection<EditDataColumn> _columns;

        /// <summary>
        /// 当前呈现界面
        /// </summary>
        public UIModelBase UIModel { get; set; }

        /// <summary>
        /// 老版本运行态Business对象
        /// </summary>
        public Business OldRuntimeBusinessObj
        {
            get
            {
                // Both UIModel and a non-empty entity ID are needed, so ActiveRowKey and
                // SetCurrentRow throw this exception if they are used before UIModel is assigned.
                if (UIModel == null || string.IsNullOrEmpty(EntityId))
                {
                    throw new Exception("获取当前实体对应的Business对象出现错误");
                }
                // The legacy Business object is looked up by entity ID in the old runtime model's
                // Businesses collection.
                return UIModel.OldRuntimeModelObj.Businesses[EntityId];
            }
        }

        /// <summary>
        /// 实体ID
        /// </summary>
        public string EntityId
        {
            get { return _bizEntity.EntityID; }
        }

        /// <summary>
        /// 实体对象
        /// </summary>
        public BizEntity DataEntity
        {
            get { return _bizEntity; }
        }

        /// <summary>
        /// 
        /// </summary>
        public string RowKeyField
        {
            // Name of the primary key column. SetData by index reads this column of the row to get
            // the key it passes to the entity.
            get { return _bizEntity.PrimaryKey; }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="bizEntity"></param>
        public UIDataSource(BizEntity bizEntity)
        {
            _bizEntity = bizEntity;
            // Registering as the observer is what makes the entity call the Biz*Handler methods
            // below. Row changes made before this line are never reported to the editor.
            _bizEntity.UIObserver = this;
            // Takes a separate copy of the current rows. Rows later added to or removed from the
            // base table appear here only through BizEntityRowAddHandler,
            // BizEntityRowRemoveHandler or RefreshUIObserver.
            _dataSource = new List<DataRow>(bizEntity.Data.BaseTable.Rows);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="rowKey"></param>
        private void AddCheckedRow(string rowKey)
        {
            // The event carries only the row key and a checked flag. Nothing is raised when there
            // are no subscribers.
            if (RowCheckStateChanged != null)
            {
                RowCheckStateChanged(this, new RowCheckEventArgs()
                {
                    RowInfo = new EditRowInfo(rowKey),
                    Checked = true
                });
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="rowKey"></param>
        private void RemoveCheckedRow(string rowKey)
        {
            if (RowCheckStateChanged != null)
            {
                RowCheckStateChanged(this, new RowCheckEventArgs()
                {
                    RowInfo = new EditRowInfo(rowKey),
                    Checked = false
                });
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="rowArgs"></param>
        public void BizEntityRowRemoveHandler(BizEntity entity, BizEntityRow rowArgs)
        {
            // Linear search that compares each list entry with == against the removed row's data.
            // The loop leaves i equal to Count when there is no match.
            int i = 0;
            for (; i < _dataSource.Count; i++)
            {
                if (_dataSource[i] == rowArgs.RowData)
                {
                    break;
                }
            }
            // If the row was not in the list, the list is left unchanged, but the removal event
            // below is still raised.
            if (i < _dataSource.Count)
            {
                _dataSource.RemoveAt(i);
            }

            // The editor is told about the removed row by its primary-key value, not by its former
            // position in the list.
            EditRowInfo oldRowInfo = new EditRowInfo(rowArgs.PKValue, this);
            FireSourceRowRemoved(oldRowInfo);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="cellArgs"></param>
        public void BizEntityCellChangeHandler(BizEntity entity, BizEntityCell cellArgs)
        {
            //处理新建状态
            EditCellInfo cellArg = new EditCellInfo();
            // By default the event carries the raw stored value. Reference and picture columns
            // replace or supplement it below.
            cellArg.ColumnKey = cellArgs.ColumnName;
            cellArg.DataSource = this;
            cellArg.RowKey = cellArgs.RowKey;
            cellArg.CellData = cellArgs.Value;

            //参照字段需要额外设置数据
            BizEntityColumn column = entity.BizEntityColumns[cellArgs.ColumnName];
            // If the entity has no column definition for this name, no change event is raised at
            // all.
            if (column == null)
            {
                return;
            }

            switch (column.VoucherItemType)
            {
                case BizEntityColumnType.ReferField:
                    // Example: the reference column holds code "001" and its runtime display field
                    // holds "Cash". The event then carries "Cash" as CellData and keeps "001" as
                    // CellHiddenData. Without a runtime display field, the raw value goes out
                    // unchanged with no hidden data.
                    if (!string.IsNullOrEmpty(column.RefRuntimeDisplayField))
                    {
                        string hiddenData = cellArgs.Value;    //参照对应的隐藏列
                        cellArg.CellHiddenData = hiddenData;
                       string showTxt = entity.BizEntityRows[cellArgs.RowKey].RowData[column.RefRuntimeDisplayField]; //根据显示列的返回列，设置状态的显示值
                        cellArg.CellData = showTxt;
                    }
                    break;
                case BizEntityColumnType.PicField:
                    {
                        // The picture's file ID is stored in a companion column named after the
                        // picture column plus "_UAPRuntime_FileID". For example, "cPic" reads its
                        // hidden data from "cPic_UAPRuntime_FileID".
                        string fileIdField = column.ColumnName + "_UAPRuntime_FileID";
                        cellArg.CellData = cellArgs.Value;
                        string hiddenData = entity.BizEntityRows[cellArgs.RowKey].RowData[fileIdField];    //参照对应的隐藏列
                        cellArg.CellHiddenData = hiddenData;
                    }
                    break;
            }
            // Column types without a case above pass the raw value through.
            FireSourceDataChanged(cellArg);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="cellArgs"></param>
        /// <param name="propertyName"></param>
        public void BizEntityPropertyChangeHandler(BizEntity entity, BizEntityCell cellArgs, string propertyName)
        {
            // Changes to ReadOnly or Enabled are sent as UIPropertyChanged, not SourceDataChanged.
            // propertyName tells listeners which property changed, and the current value and both
            // flags travel together.
            EditCellInfo cellArg = new EditCellInfo();
            cellArg.ColumnKey = cellArgs.ColumnName;
            cellArg.DataSource = this;
            cellArg.RowKey = cellArgs.RowKey;
            cellArg.CellData = cellArgs.Value;
            cellArg.ReadOnly = cellArgs.ReadOnly;
            cellArg.Enabled = cellArgs.Enabled;
            cellArg.propertyName = propertyName;
            this.FireUIPropertyChanged(cellArg);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="rowArgs"></param>
        public void BizEntityRowAddHandler(BizEntity entity, BizEntityRow rowArgs)
        {
            // An InsertIndex of -1 means append. Any other value must lie between 0 and the list's
            // Count, or List.Insert throws before the event is raised.
            if (rowArgs.InsertIndex != -1)
            {
                _dataSource.Insert(rowArgs.InsertIndex, rowArgs.RowData);
            }
            else
            {
                _dataSource.Add(rowArgs.RowData);
            }
            EditRowInfo oldRowInfo = new EditRowInfo(rowArgs.PKValue, this);
            // Passing the insert position lets FireSourceRowAdd hand the same index to
            // SourceRowAdd listeners.
            oldRowInfo.InsertIndex = rowArgs.InsertIndex;
            FireSourceRowAdd(oldRowInfo);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="entity"></param>
        public void BizEntityDataChangeHandler(BizEntity entity)
        {
            // This handler only raises SourceDataReset. It does not touch _dataSource; only
            // RefreshUIObserver replaces the list.
            FireSourceDataReset();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="rowKey"></param>
        public void SetCurrentRow(string rowKey)
        {
            // The active row is stored on the legacy Business object rather than in this class, so
            // this throws if UIModel is not set.
            OldRuntimeBusinessObj.CurrentPKValue = rowKey;
        }

        /// <summary>
        /// 处理UIModel单元格变化事件
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="e"></param>
        public void UIModelCellValueChanged(BizEntity entity, UAPValueChangeEventArgs e)
        {
            //触发一下扩展ViewModel委托
            if (this.UIModel != null)
            {
                // Forwards the change to the extended view-model delegates as a CellChanged call.
                // Nothing happens when UIModel is null.
                this.UIModel.ExcuteExtendViewModelDelegate(ExtendModelDelegateType.CellChanged, e);
            }
        }

        #region IEditDataSource 成员

        /// <summary>
        /// 
        /// </summary>
        public ObservableCollection<EditDataColumn> Columns
        {
            get
            {
                // Built once and cached. Later changes to the entity's column definitions are not
                // reflected unless they go through newBizInfo_BusinessCustomized.
                if (_columns == null)
                {
                    ObservableCollection<EditDataColumn> columns = new ObservableCollection<EditDataColumn>();
                    // Walks the base table's columns in table order. Each column yields one
                    // EditDataColumn unless a continue below skips it.
                    for (int i = 0; i < _bizEntity.Data.BaseTable.Columns.Count; i++)
                    {
                        DataColumn bizcolumn = _bizEntity.Data.BaseTable.Columns[i];
                        EditDataColumn col = new EditDataColumn();
                        col.Key = bizcolumn.ColumnName;
                        BizEntityColumn bizColumn = _bizEntity.BizEntityColumns[bizcolumn.ColumnName];
                        // A table column with no matching entity column is still added, but with
                        // only its key and data type.
                        if (bizColumn != null)
                        {
                            BusinessInfo businessInfo = null;
                            col.Text = bizColumn.ColumnTitle;
                            col.IMFlag = bizColumn.IMFlag;
                            switch (bizColumn.VoucherItemType)
                            {
                                case BizEntityColumnType.Invalid:
                                    // This continue skips the Add at the end of the loop, so
                                    // Invalid columns never reach the editor.
                                    continue;
                                case BizEntityColumnType.Text:
                                    // A missing MaxLength is treated as unlimited (int.MaxValue).
                                    // The other cases below follow the same rule.
                                    businessInfo = new TextInfo()
                                    {
                                        InvalidChars = bizColumn.BadString,
                                        MaxLenght = !bizColumn.MaxLength.HasValue ? int.MaxValue : bizColumn.MaxLength.Value,
                                        NullAble = bizColumn.NullAllowable,
                                        MultiLine = bizColumn.MultiLine
                                    };
                                    break;
                                case BizEntityColumnType.ReferField:
                                    businessInfo = new ReferInfo()
                                    {
                                        AutoCheck = bizColumn.AutoCheck,
                                        NullAble = bizColumn.NullAllowable,
                                        CheckAuth = bizColumn.CheckAuth,
                                        ReferenceId = bizColumn.RefObject,
                                        DisplayField = bizColumn.RefDisplayField,
                                        ValueField = bizColumn.ReferReturnField,
                                        MaxLenght = !bizColumn.MaxLength.HasValue ? int.MaxValue : bizColumn.MaxLength.Value
                                    };
                                    // Reference columns get a comma-separated list of return
                                    // fields, which is sent to the reference lookup as a
                                    // parameter.
                                    col.BusinessType = BusinessDataType.EnumList;
                                    string fstring = "";
                                    // Scans every entity column, not just this one. ReferExtend
                                    // columns whose ReferItem names this reference column add
                                    // their ReferReturnField.
                                    foreach (BizEntityColumn refercolumn in _bizEntity.BizEntityColumns.Values)
                                    {
                                        if (refercolumn.VoucherItemType == BizEntityColumnType.ReferExtend &&
                                                   refercolumn.ReferItem == bizColumn.ColumnName)
                                        {
                                            fstring += refercolumn.ReferReturnField + ",";
                                        }
                                        // Formula fields are collected from every column, whatever
                                        // its type. For each formula value, the segment after the
                                        // last dot is kept with trailing ']' removed. For example,
                                        // "x.y.cName]" splits into three parts, and the third,
                                        // "cName]", becomes "cName". Duplicates are not removed.
                                        var list = refercolumn.Scripts.Formulas.Where(o => o.FType == FormulaType.Formula);
                                        foreach (var item in list)
                                        {
                                            foreach (var f in item.FomulaList)
                                            {
                                                var arr = f.Value.Split('.');
                                                int index = arr.Length;
                                                fstring += arr[index - 1].TrimEnd(']') + ",";
                                            }
                                        }
                                    }
                                    if (bizColumn.RefDisplayField != null && bizColumn.RefDisplayField.Trim() != "")
                                    {
                                        fstring += bizColumn.RefDisplayField + ",";
                                    }
                                    // Drops the trailing comma, so "cCode,cName," becomes
                                    // "cCode,cName". An empty list stays empty.
                                    if (fstring.Length > 0)
                                    {
                                        fstring = fstring.Substring(0, fstring.Length - 1);
                                    }

                                    string parameter = string.Format("<parameter><refer returnfields=\"{0}\" /></parameter>", fstring);
                                    col.Parameter = parameter;
                                    break;
                                case BizEntityColumnType.ReferExtend:
                                    // A ReferExtend column that acts as a reference's display
                                    // field is left out. Other ReferExtend columns are added
                                    // without a BusinessInfo.
                                    if (bizColumn.IsReferDisplayField)
                                    {
                                        continue;
                                    }
                                    break;
                                case BizEntityColumnType.PicField:
                                    // Picture columns use the FileInfo business type. Their file
                                    // ID is supplied separately by GetHiddenData.
                                    col.BusinessType = BusinessDataType.FileInfo;
                                    businessInfo = new BusinessInfo()
                                    {
                                        NullAble = bizColumn.NullAllowable
                                    };
                                    break;
                                case BizEntityColumnType.Decimal:
                                case BizEntityColumnType.MaterialFixDecimal:
                                case BizEntityColumnType.MaterialFixPrice:
                                case BizEntityColumnType.FixDecimal:
                                case BizEntityColumnType.FixPrice:
                                    // For the decimal family, missing bounds widen to
                                    // decimal.MinValue and decimal.MaxValue, and a missing
                                    // NumPoint means 2 digits. Only this family sets ShowSummary.
                                    businessInfo = new NumberInfo()
                                    {
                                        IsInteger = false,
                                        Format = bizColumn.FormatData,
                                        MaxLenght = !bizColumn.MaxLength.HasValue ? int.MaxValue : bizColumn.MaxLength.Value,
                                        MaxValue = !bizColumn.MaxValue.HasValue ? decimal.MaxValue : bizColumn.MaxValue.Value,
                                        MinValue = !bizColumn.MinValue.HasValue ? decimal.MinValue : bizColumn.MinValue.Value,
                                        NullAble = bizColumn.NullAllowable,
                                        Digits = !bizColumn.NumPoint.HasValue ?2:bizColumn.NumPoint.Value,
                                        ShowSummary = bizColumn.NeedSum
                                    };
                                    // Zero allowance is assigned through the BusinessInfo-typed
                                    // variable after the initializer.
                                    businessInfo.AllowZero = bizColumn.ZeroAllowable;
                                    break;
                                case BizEntityColumnType.Int:
                                case BizEntityColumnType.Float:
                                    // Int and Float are both configured as integers, with no
                                    // Digits or summary setting.
                                    businessInfo = new NumberInfo()
                                    {
                                        IsInteger = true,
                                        Format = bizColumn.FormatData,
                                        MaxLenght = !bizColumn.MaxLength.HasValue ? int.MaxValue : bizColumn.MaxLength.Value,
                                        MaxValue = !bizColumn.MaxValue.HasValue ? decimal.MaxValue : bizColumn.MaxValue.Value,
                                        MinValue = !bizColumn.MinValue.HasValue ? decimal.MinValue : bizColumn.MinValue.Value,
                                        NullAble = bizColumn.NullAllowable
                                    };
                                    businessInfo.AllowZero = bizColumn.ZeroAllowable;
                                    break;
                                case BizEntityColumnType.Enum:
                                    businessInfo = new EnumInfo()
                                    {
                                        NullAble = bizColumn.NullAllowable,
                                        MaxLenght = !bizColumn.MaxLength.HasValue ? int.MaxValue : bizColumn.MaxLength.Value,
                                        EnumString = bizColumn.EnumTypeString,
                                        EnumType = bizColumn.EnumType,
                                        EnumMode = bizColumn.EnumMode,
                                        AddNullItem = bizColumn.EmptyEnumItem
                                    };
                                    // Enum columns are presented to the editor as a List business
                                    // type.
                                    col.BusinessType = BusinessDataType.List;
                                    break;
                                case BizEntityColumnType.SmartDate:
                                case BizEntityColumnType.DateTime:
                                    businessInfo = new DateTimeInfo()
                                    {
                                        NullAble = bizColumn.NullAllowable,
                                        DisplayFormat = bizColumn.FormatData
                                    };
                                    break;
                                case BizEntityColumnType.DetailDisableItem:
                                case BizEntityColumnType.DetailCheckItem:
                                case BizEntityColumnType.DetailCheckItemType:
                                case BizEntityColumnType.StartTime:
                                case BizEntityColumnType.EndTime:
                                case BizEntityColumnType.DetailCheckTime:
                                case BizEntityColumnType.RowCount:
                                case BizEntityColumnType.AutoCreate:
                                case BizEntityColumnType.CheckAddLine:
                                case BizEntityColumnType.ReferCodeFilter:
                                case BizEntityColumnType.ReferType:
                                case BizEntityColumnType.DateFuncPara:
                                case BizEntityColumnType.DateFuncDateType:
                                case BizEntityColumnType.DefaultKeepRow:
                                    // These types get no BusinessInfo but are still added with
                                    // their title, IM flag and display flag.
                                    break;
                                default:
                                    break;
                            }
                            // Applies to every added column that has an entity definition,
                            // including those with no BusinessInfo.
                            col.Allowdisplay = bizColumn.DisplayInColumnSelector;
                            if (businessInfo != null)
                            {
                                //将editor中businessInfo数据更新到_bizEntity中
                                col.BusinessInfo = businessInfo;
                                // Editor-side changes to this BusinessInfo are copied back onto
                                // the entity column by newBizInfo_BusinessCustomized.
                                businessInfo.BusinessCustomized += new EventHandler(newBizInfo_BusinessCustomized);
                            }
                        }
                        // The data type comes from the base table column and is set for every
                        // added column.
                        col.DataType = bizcolumn.DataType;
                        columns.Add(col);
                    }
                    // The cache is assigned only after the whole collection is built, so a failure
                    // partway leaves _columns null.
                    _columns = columns;
                }
                return _columns;
            }
        }

        /// <summary>
        ///  参照的BusinessInfo已经修改过列的设置信息，同步到界面实体上，这样再次呈现会使用到修改的新值。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newBizInfo_BusinessCustomized(object sender, EventArgs e)
        {
            BusinessInfo bizInfo = sender as BusinessInfo;
            // Finds the column that owns the changed BusinessInfo by Equals. SingleOrDefault
            // throws if more than one column matches. Columns is already cached here, since
            // subscription happens while it is built.
            EditDataColumn column = this.Columns.SingleOrDefault(col => col.BusinessInfo != null && col.BusinessInfo.Equals(bizInfo));
               
            if (column!=null)
            {
                BizEntityColumn entityCol = _bizEntity.BizEntityColumns[column.Key];
                if (entityCol != null)
                {
                    entityCol.NullAllowable = bizInfo.NullAble;
                    // A default is copied only when it is non-null and does not print as "0". For
                    // example, a default of 5 is applied, while 0 is ignored.
                    if (bizInfo.DefaultValue != null && bizInfo.DefaultValue.ToString() != "0")
                    {
                        entityCol.DefaultValue = bizInfo.DefaultValue.ToString();
                        entityCol.UseDefaultValue = true;//这句一定要写，否则无法更改DataSource.新增的时候没有DataSource
                        // Also sets the table column's default so that new rows pick up the value.
                        _bizEntity.Data.BaseTable.Columns[entityCol.ColumnName].DefaultValue = entityCol.DefaultValue;
                    }
                    // A MaxLenght of 0 is treated as not set and leaves the entity's limit
                    // unchanged.
                    if (bizInfo.MaxLenght != 0)
                    {
                        entityCol.MaxLength = bizInfo.MaxLenght;
                    }
                    // ReadOnly is always copied, even when unchanged.
                    entityCol.ReadOnly = bizInfo.Readonly;
                    // Zero allowance exists only on NumberInfo, so only numeric columns sync it.
                    if (bizInfo is NumberInfo)
                    {
                        NumberInfo oldInfo = bizInfo as NumberInfo;
                        entityCol.ZeroAllowable = oldInfo.AllowZero;
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public int GetCount()
        {
            // Counts rows in the editor's list, which can differ from the base table until a
            // refresh.
            return _dataSource.Count;
        }
                /// <summary>
        /// 根据行列位置号获取数据
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnKey"></param>
        /// <param name="bandLevel"></param>
        /// <returns></returns>
        public object GetData(int rowIndex, string columnKey, int bandLevel)
        {
            // An empty list returns null for any index, before the range check.
            if (_dataSource.Count == 0)
            {
                return null;
            }

            if (rowIndex >= _dataSource.Count)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            // An unknown column key yields null instead of an exception.
            BizEntityColumn column = _bizEntity.BizEntityColumns[columnKey];
            if (column == null)
            {
                return null;
            }

            // Reference columns return the runtime display field's value when one is configured
            // and present in the table. Otherwise they return their own stored value. No
            // formatting is applied.
            if (column.VoucherItemType == BizEntityColumnType.ReferField)
            {
                if (!string.IsNullOrEmpty(column.RefRuntimeDisplayField))
                {
                    string displayField = column.RefRuntimeDisplayField; //根据显示列的返回列，设置状态的显示值
                    if (_bizEntity.Data.BaseTable.Columns.Contains(displayField))
                    {
                        return _dataSource[rowIndex][displayField];
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    if (_bizEntity.Data.BaseTable.Columns.Contains(columnKey))
                    {
                        return _dataSource[rowIndex][columnKey];
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else
            {
                // Stored values are strings. For the decimal family with format "0.00", the value
                // "3.14159" parses and is returned as "3.14". A value that fails to parse is
                // returned raw.
                string formatString = column.FormatString;
                switch (column.VoucherItemType)
                {
                    case BizEntityColumnType.Decimal:
                    case BizEntityColumnType.MaterialFixDecimal:
                    case BizEntityColumnType.MaterialFixPrice:
                    case BizEntityColumnType.FixDecimal:
                    case BizEntityColumnType.FixPrice:
                        if (!string.IsNullOrEmpty(formatString))
                        {
                            if (!string.IsNullOrEmpty(_dataSource[rowIndex][columnKey]))
                            {
                                decimal tempDecimal;
                                if (decimal.TryParse(_dataSource[rowIndex][columnKey], out tempDecimal))
                                {
                                    return tempDecimal.ToString(formatString);
                                }
                                else
                                {
                                    return _dataSource[rowIndex][columnKey];
                                }
                            }
                        }
                        else
                        {
                            return _dataSource[rowIndex][columnKey];
                        }
                        // Reached only when a format is set but the cell is empty. It falls
                        // through to the raw-value return at the end.
                        break;
                    // Float columns are parsed with int.TryParse, so a value like "2.5" fails and
                    // is returned unformatted. "1200" with format "0" returns "1200".
                    case BizEntityColumnType.Float:
                    case BizEntityColumnType.Int:
                        if (!string.IsNullOrEmpty(formatString))
                        {
                            if (!string.IsNullOrEmpty(_dataSource[rowIndex][columnKey]))
                            {
                                int tempInt;
                                if (int.TryParse(_dataSource[rowIndex][columnKey], out tempInt))
                                {
                                    return tempInt.ToString(formatString);
                                }
                                else
                                {
                                    return _dataSource[rowIndex][columnKey];
                                }
                            }
                        }
                        else
                        {
                            return _dataSource[rowIndex][columnKey];
                        }
                        break;
                    default:
                        return _dataSource[rowIndex][columnKey];
                }
                // Reached via the breaks above when a format exists but the cell value is empty.
                return _dataSource[rowIndex][columnKey];
            }
        }

        /// <summary>
        /// 获取隐藏列的数据
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnKey"></param>
        /// <param name="bandLevel"></param>
        /// <returns></returns>
        public object GetHiddenData(int rowIndex, string columnKey, int bandLevel)
        {
            // Uses the same guards as GetData: empty list gives null, an index past the end
            // throws, and an unknown column gives null.
            if (_dataSource.Count == 0)
            {
                return null;
            }

            if (rowIndex >= _dataSource.Count)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            BizEntityColumn column = _bizEntity.BizEntityColumns[columnKey];
            if (column == null)
            {
                return null;
            }

            switch (column.VoucherItemType)
            {
                // For reference columns, the hidden value is the runtime display field's value, or
                // the column's own value when no display field is set.
                case BizEntityColumnType.ReferField:
                    if (!string.IsNullOrEmpty(column.RefRuntimeDisplayField))
                    {
                        return _dataSource[rowIndex][column.RefRuntimeDisplayField];
                    }
                    else
                    {
                        return _dataSource[rowIndex][columnKey];
                    }
                // Picture columns return the companion file ID column when the table has it.
                // Otherwise control falls to the final null.
                case BizEntityColumnType.PicField:
                    string hiddenCol = column.ColumnName + "_UAPRuntime_FileID";
                    if (_bizEntity.Data.BaseTable.Columns.Contains(hiddenCol))
                    {
                        return _dataSource[rowIndex][hiddenCol];
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// 获取行对象的数据集
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="bandLevel"></param>
        /// <returns></returns>
        public Dictionary<string, object> GetRowData(int rowIndex, int bandLevel)
        {
            // An empty list yields an empty dictionary, never null.
            Dictionary<string, object> dicRowData = new Dictionary<string, object>();
            if (_dataSource.Count == 0)
            {
                return dicRowData;
            }
            if (rowIndex >= _dataSource.Count)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }
            DataRow row = _dataSource[rowIndex];
            // Adds one entry per field in the row. Two fields with the same column name would make
            // Dictionary.Add throw.
            foreach (DataField column in row.ItemArray)
            {
                dicRowData.Add(column.ColumnName, column.Value);
            }

            return dicRowData;
        }

        /// <summary>
        /// 获取行对象的隐藏数据
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="bandLevel"></param>
        /// <returns></returns>
        public Dictionary<string, object> GetRowHiddenData(int rowIndex, int bandLevel)
        {
            Dictionary<string, object> dicRowData = new Dictionary<string, object>();
            if (_dataSource.Count == 0)
            {
                return dicRowData;
            }
            if (rowIndex >= _dataSource.Count)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            // Only reference columns with a runtime display field, and picture columns whose file
            // ID column exists, contribute entries. Two reference columns sharing one display
            // field would make Add throw.
            for (int i = 0; i < _bizEntity.BizEntityColumns.Count; i++)
            {
                BizEntityColumn column = _bizEntity.BizEntityColumns[i];
                switch (column.VoucherItemType)
                {
                    case BizEntityColumnType.ReferField:
                        if (!string.IsNullOrEmpty(column.RefRuntimeDisplayField))                        
                        {
                            dicRowData.Add(column.RefRuntimeDisplayField, _dataSource[rowIndex][column.RefRuntimeDisplayField]);
                        }
                        break;
                    case BizEntityColumnType.PicField:
                        string hiddenCol = column.ColumnName + "_UAPRuntime_FileID";
                        if (_bizEntity.Data.BaseTable.Columns.Contains(hiddenCol))
                        {
                            dicRowData.Add(hiddenCol, _dataSource[rowIndex][hiddenCol]);
                        }
                        break;
                }
            }

            return dicRowData;
        }

        /// <summary>
        /// 根据行列位置号修改数据
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnKey"></param>
        /// <param name="value"></param>
        public void SetData(int rowIndex, string columnKey, object value)
        {
            // Converts the index into the row's primary-key value and writes through the entity.
            // The list itself is not modified here.
            SetData(_dataSource[rowIndex][RowKeyField], columnKey, value);
        }

        #endregion

        #region IEditDataSource 成员

        /// <summary>
        /// 触发数据改变事件
        /// </summary>
        public void FireSourceDataChanged()
        {
            // Raised without cell details, so listeners get no column or row information from this
            // overload.
            if (SourceDataChanged != null)
            {
                SourceDataChanged(this, new DataChangedEventArgs());
            }
        }

        /// <summary>
        /// 触发数据改变事件
        /// </summary>
        /// <param name="e"></param>
        public void FireSourceDataChanged(EditCellInfo e)
        {
            if (SourceDataChanged != null)
            {
                SourceDataChanged(this, new DataChangedEventArgs(e));
            }
        }

        public event DataChangedEventHandler SourceDataChanged;
        #endregion

        #region IEditRowDataProvider 成员

        /// <summary>
        /// 
        /// </summary>
        /// <param name="rowKey"></param>
        /// <param name="columnKey"></param>
        /// <param name="bandLevel"></param>
        /// <returns></returns>
        public object GetData(object rowKey, string columnKey, int bandLevel)
        {
            // Resolves the key to its row through the entity, then finds that row's position in
            // the editor's list. A row that is not in the list returns null.
            int rowIndex = _dataSource.IndexOf(_bizEntity.BizEntityRows[rowKey.ToString()].RowData);
            return rowIndex < 0 ? null : GetData(rowIndex, columnKey, bandLevel);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="rowKey"></param>
        /// <param name="columnKey"></param>
        /// <param name="value"></param>
        public void SetData(object rowKey, string columnKey, object value)
        {
            // Values are stored as strings, and null stays null. For example, 12.5m is written as
            // "12.5".
            _bizEntity.SetValue(rowKey.ToString(), columnKey, value == null ? null : value.ToString());
        }

        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        public void FireSourceRowAdd(EditRowInfo e)
        {
            if (SourceRowAdd != null)
            {
                // The insert index travels with the event; -1 means the row was appended.
                SourceRowAdd(this, new RowEventArgs(e, e.InsertIndex));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        public void FireSourceRowRemoved(EditRowInfo e)
        {
            if (SourceRowRemoved != null)
            {
                // Removal events carry only the row info, with no index.
                SourceRowRemoved(this, new RowEventArgs(e));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public event RowEventHandler SourceRowAdd;

        /// <summary>
        /// 
        /// </summary>
        public event RowEventHandler SourceRowRemoved;

        /// <summary>
        /// 
        /// </summary>
        public void FireSourceDataReset()
        {
            if (SourceDataReset != null)
            {
                // Raised with empty EventArgs; listeners must re-read the whole source.
                SourceDataReset(this, new EventArgs());
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public event EventHandler SourceDataReset;

        /// <summary>
        /// 
        /// </summary>
        public event UIPropertyChangedEventHandler UIPropertyChanged;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        public void FireUIPropertyChanged(EditCellInfo e)
        {
            if (this.UIPropertyChanged != null)
            {
                // Raised only when there are subscribers, wrapping the cell info built in
                // BizEntityPropertyChangeHandler.
                this.UIPropertyChanged(this, new UIPropertyChangedEventArgs(e));
            }
        }

        #region IUIDataSource 成员

        /// <summary>
        /// 
        /// </summary>
        public object ActiveRowKey
        {
            get
            {
                // The active key is read from the Business object, so this throws when UIModel is
                // not set.
                return OldRuntimeBusinessObj.CurrentPKValue;
            }
            set
            {
                // A null or empty key is ignored, which leaves the current row unchanged.
                if (value != null && !string.IsNullOrEmpty(value.ToString()))
                {
                    SetCurrentRow(value.ToString());
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged 成员

        /// <summary>
        /// 设置新的活动行
        /// </summary>
        /// <param name="activeKeyValue"></param>
        public void SetActiveKey(string activeKeyValue)
        {
            //PropertyChanged是专门监控数据集当前行变化事件的
            if (PropertyChanged != null)
            {
                // Notifies listeners that ActiveRowKey changed. Its value is read from the
                // Business object's CurrentPKValue.
                PropertyChanged(this, new PropertyChangedEventArgs("ActiveRowKey"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dataSource"></param>
        public void RefreshUIObserver(List<DataRow> dataSource)
        {
            // Keeps the caller's list instance as the new row order, then raises a full reset.
            _dataSource = dataSource;
            int rowCount = _dataSource.Count;
            FireSourceDataReset();
        }

        #region IUIDataSource 成员

        /// <summary>
        /// 
        /// </summary>
        public void ClearData()
        {
            // Clearing is delegated to the entity; _dataSource is not cleared here.
            _bizEntity.Clear();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceRowKeys"></param>
        public void CopyRows(List<string> sourceRowKeys)
        {
            // Copying is delegated to the entity; any new rows reach the list only through
            // BizEntityRowAddHandler.
            _bizEntity.CopyRows(sourceRowKeys);
        }


        #endregion


        #region IEditDataSource 成员

        /// <summary>
        /// 
        /// </summary>
        /// <param name="delegateType"></param>
        /// <param name="delegateArgs"></param>
        /// <returns></returns>
        public object ExcuteExtendModelDelegate(ExtendModelDelegateType delegateType, object delegateArgs)
        {
            object excuteReturnObj = null;
            //触发一下扩展ViewModel委托
            if (this.UIModel != null)
            {
                // The delegate's result is returned as is. The result is null when UIModel is not
                // set.
                excuteReturnObj = this.UIModel.ExcuteExtendViewModelDelegate(delegateType, delegateArgs);
            }

            return excuteReturnObj;
        }

        #endregion

        #region IEditDataSource 成员

        /// <summary>
        /// 
        /// </summary>
        public event RowCheckEventHandler RowCheckStateChanged;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="args"></param>
        public void BizEntityRowCheckHandler(RowCheckArgs args)
        {
            // A true check state raises a checked event for the row; any other value raises an
            // unchecked event.
            if (args.RowCheckState == true)
            {
                AddCheckedRow(args.RowKey);
            }
            else
            {
                RemoveCheckedRow(args.RowKey);
            }
        }

        #endregion
    }
}
