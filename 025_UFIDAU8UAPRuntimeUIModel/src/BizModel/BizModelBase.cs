using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UFIDA.U8.Silverlight.DataSet;
using UFIDA.U8.UAP.Runtime.Common;

namespace UFIDA.U8.UAP.Runtime.BizModel
{
    /// <summary>
    /// 数据模型：the business entities of a voucher or archive, one per &lt;entity&gt; element of the
    /// meta XML, each on the data set's table of the same name (&lt;entity table="..."&gt;, else its id).
    /// The first entity is the head. AddNew and Modify keep the data as it was, for Abondon.
    /// </summary>
    public class BizModelBase
    {
        private readonly Dictionary<string, BizEntity> _bizEntities = new Dictionary<string, BizEntity>();
        private readonly List<BizEntity> _entityOrder = new List<BizEntity>();
        private Dictionary<string, List<string[]>> _savedData;

        public BizModelBase(BizModelParameter bizModelParameter, DataSet dataSource)
        {
            XDocument meta = XDocument.Parse(bizModelParameter.BizModelMeta);
            foreach (XElement entityMeta in meta.Root.Descendants("entity"))
            {
                string tableName = entityMeta.GetNodeAttribValueToString("table");
                BizEntity entity = new BizEntity(entityMeta,
                    FindTable(dataSource, tableName == "" ? entityMeta.GetNodeAttribValueToString("id") : tableName));
                _bizEntities.Add(entity.EntityID, entity);
                _entityOrder.Add(entity);
            }
        }

        /// <summary>
        /// The entities by id.
        /// </summary>
        public Dictionary<string, BizEntity> BizEntities
        {
            get { return _bizEntities; }
        }

        /// <summary>
        /// Replaces every entity's rows by those of the data set's tables (none where it has no
        /// table for the entity) and leaves add or edit.
        /// </summary>
        public void Refresh(DataSet dataSource)
        {
            _savedData = null;
            foreach (BizEntity entity in _entityOrder)
                entity.Load(FindTable(dataSource, entity.Data.BaseTable.TableName) ?? new DataTable());
        }

        /// <summary>
        /// 新增：empties every entity and gives the head one new row (defaults from the meta).
        /// </summary>
        public void AddNew()
        {
            SaveData();
            foreach (BizEntity entity in _entityOrder)
                entity.Clear();
            if (_entityOrder.Count > 0)
                _entityOrder[0].AddNewRow();
        }

        /// <summary>
        /// 修改：the data becomes editable; the screens are told to redraw.
        /// </summary>
        public void Modify()
        {
            SaveData();
            foreach (BizEntity entity in _entityOrder)
                entity.NotifyDataChanged();
        }

        /// <summary>
        /// 放弃：puts back the data as it was before AddNew or Modify; nothing to do otherwise.
        /// </summary>
        public void Abondon()
        {
            if (_savedData == null)
                return;
            foreach (BizEntity entity in _entityOrder)
                entity.Restore(_savedData[entity.EntityID]);
            _savedData = null;
        }

        /// <summary>
        /// A copy of the data, one table per entity. With needResetVoucherInfo the columns the
        /// meta marks AutoCreate (voucher number, maker, make time: filled when the copy is saved)
        /// are emptied.
        /// </summary>
        public DataSet CopyData(bool needResetVoucherInfo)
        {
            DataSet copy = new DataSet();
            foreach (BizEntity entity in _entityOrder)
            {
                DataTable source = entity.Data.BaseTable;
                DataTable table = new DataTable(source.TableName);
                foreach (DataColumn column in source.Columns)
                    table.Columns.Add(new DataColumn(column.ColumnName, column.DataType) { Caption = column.Caption, DefaultValue = column.DefaultValue });
                foreach (DataRow row in source.Rows)
                {
                    DataRow newRow = table.NewRow();
                    for (int i = 0; i < source.Columns.Count; i++)
                    {
                        BizEntityColumn bizColumn = entity.BizEntityColumns[source.Columns[i].ColumnName];
                        bool reset = needResetVoucherInfo && bizColumn != null && bizColumn.VoucherItemType == BizEntityColumnType.AutoCreate;
                        newRow[i] = reset ? null : row[i];
                    }
                    table.Rows.Add(newRow);
                }
                copy.Tables.Add(table);
            }
            return copy;
        }

        // Kept once per edit: a second AddNew or Modify before Abondon keeps the first state.
        private void SaveData()
        {
            if (_savedData != null)
                return;
            _savedData = new Dictionary<string, List<string[]>>();
            foreach (BizEntity entity in _entityOrder)
                _savedData.Add(entity.EntityID, entity.Snapshot());
        }

        private static DataTable FindTable(DataSet dataSource, string tableName)
        {
            if (dataSource == null)
                return null;
            foreach (DataTable table in dataSource.Tables)
            {
                if (string.Equals(table.TableName, tableName, StringComparison.OrdinalIgnoreCase))
                    return table;
            }
            return null;
        }
    }

    /// <summary>
    /// 单据数据模型: a business model whose meta is a voucher (&lt;voucher vouchertype="..."&gt;).
    /// </summary>
    public class VoucherBizModel : BizModelBase
    {
        public VoucherBizModel(BizModelParameter bizModelParameter, DataSet dataSource)
            : base(bizModelParameter, dataSource)
        {
            XElement voucher = XDocument.Parse(bizModelParameter.BizModelMeta).Root.Element("voucher");
            VoucherTypeEnum voucherType;
            if (Enum.TryParse(voucher.GetNodeAttribValueToString("vouchertype"), true, out voucherType))
                VoucherType = voucherType;
        }

        public VoucherTypeEnum VoucherType { get; private set; }
    }
}
