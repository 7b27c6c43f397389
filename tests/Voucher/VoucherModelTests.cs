/*
 * Builds a UI model from a small voucher metadata and a head/body data set, then drives it as a
 * form would. It covers per-entity data sources and editor rules, formatted reads, and edits with
 * their change events. It also covers editor customisation written back to the entity column, row
 * copy and clear, and add, modify, abandon and copy at model level. The rest is the link to the
 * older runtime's current row, the voucher type, a read-only table source, and view-state
 * switching. Each test builds its own model from Meta and Data, so edits do not leak between
 * tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UFIDA.U8.Edit.Data;
using UFIDA.U8.Silverlight.DataSet;
using UFIDA.U8.UAP.Runtime.BizModel;
using UFIDA.U8.UAP.Runtime.UIModel;
using UFIDA.U8.UAP.UI.Runtime.Model;
using UFIDA.U8.ViewModel.States;
using Xunit;

namespace Tests.Voucher
{
    // The models are built as archives: a voucher's constructor also parses its view states into
    // ViewStateItem (System.Windows.Visibility), which does not load under Mono.
    public class VoucherModelTests
    {
        /// <summary>
        /// The head has an auto-created code and a required maker limited to 20 characters with a
        /// default. The body has a reference column, an extend column returning another field, a
        /// decimal with three digits capped at 1000, and a column of invalid type.
        /// </summary>
        private const string Meta =
            "<root><voucher vouchertype='Queries'>" +
            "<entity id='head' table='Head' primarykey='ID'>" +
            "<column columnname='cCode' columntitle='单号' voucheritemtype='AutoCreate'/>" +
            "<column columnname='cMaker' columntitle='制单人' maxlength='20' nullallowable='0' usedefaultvalue='1' defaultvalue='demo'/>" +
            "</entity>" +
            "<entity id='body' table='Body' primarykey='AutoID'>" +
            "<column columnname='cInvCode' columntitle='存货' voucheritemtype='ReferField' refobject='Inventory' refdisplayfield='cInvName' refruntimedisplayfield='cInvName'/>" +
            "<column columnname='cInvName' voucheritemtype='ReferExtend' referitem='cInvCode' referreturnfield='cInvStd' isreferdisplayfield='1'/>" +
            "<column columnname='iQuantity' voucheritemtype='Decimal' formatstring='0.00' numpoint='3' maxvalue='1000'/>" +
            "<column columnname='Ghost' voucheritemtype='Invalid'/>" +
            "</entity></voucher></root>";

        /// <summary>
        /// Every column is typed string and values fill by position, so a row may give fewer values
        /// than there are columns.
        /// </summary>
        private static DataTable Table(string name, string[] columns, params string[][] rows)
        {
            var table = new DataTable(name);
            foreach (var column in columns)
                table.Columns.Add(new DataColumn(column, typeof(string)));
            foreach (var values in rows)
            {
                var row = table.NewRow();
                for (int i = 0; i < values.Length; i++)
                    row[i] = values[i];
                table.Rows.Add(row);
            }
            return table;
        }

        private static DataSet Data()
        {
            var data = new DataSet();
            data.Tables.Add(Table("Head", new[] { "ID", "cCode", "cMaker" }, new[] { "h1", "0001", "ann" }));
            // Row b2 has an empty quantity, which later shows as the old value of an edit.
            data.Tables.Add(Table("Body", new[] { "AutoID", "cInvCode", "cInvName", "iQuantity", "Ghost" },
                new[] { "b1", "01", "Bolt", "12.5", "" }, new[] { "b2", "02", "Nut", "", "" }));
            return data;
        }

        private static UIModelBase Model()
        {
            return new UIModelBase(new BizModelParameter { BizModelMeta = Meta, BizModelType = BizModelTypeEnum.Archive }, Data());
        }

        [Fact]
        public void ModelHasOneDataSourcePerEntityWithEditorRules()
        {
            var model = Model();
            // Data sources follow entity order in the meta and are keyed by entity id.
            Assert.Equal(new[] { "head", "body" }, model.DataSources.Select(d => d.EntityId));
            var body = model.DataSources["body"];
            Assert.Equal("AutoID", body.RowKeyField);
            // Only the key field, the reference column and the decimal become grid columns; the
            // extend column and the invalid-type column are left out.
            Assert.Equal(new[] { "AutoID", "cInvCode", "iQuantity" }, body.Columns.Select(c => c.Key));

            var refer = body.Columns[1];
            Assert.Equal(BusinessDataType.Reference, refer.BusinessType);
            Assert.Equal("Inventory", ((ReferInfo)refer.BusinessInfo).ReferenceId);
            // The returned fields list cInvStd, the extend column's return field, followed by the
            // display field cInvName.
            Assert.Equal("<parameter><refer returnfields=\"cInvStd,cInvName\" /></parameter>", refer.Parameter);

            var number = (NumberInfo)body.Columns[2].BusinessInfo;
            // Digits comes from numpoint (3), not from the format string's two places, and
            // AllowZero is true when the meta says nothing.
            Assert.Equal(3, number.Digits);
            Assert.Equal(1000m, number.MaxValue);
            Assert.True(number.AllowZero);

            var maker = (TextInfo)model.DataSources["head"].Columns.Single(c => c.Key == "cMaker").BusinessInfo;
            Assert.Equal(20, maker.MaxLenght);
            // nullallowable='0' makes NullAble false.
            Assert.False(maker.NullAble);
        }

        [Fact]
        public void CellsAreReadFormattedAndGridEditsReachTheEntity()
        {
            var model = Model();
            var body = model.DataSources["body"];
            Assert.Equal(2, body.GetCount());
            // The stored "12.5" is formatted with 0.00, giving "12.50".
            Assert.Equal("12.50", body.GetData(0, "iQuantity", 0));
            // On a reference column GetData shows the display value from cInvName, while
            // GetRowData still holds the stored code "01".
            Assert.Equal("Bolt", body.GetData(0, "cInvCode", 0));
            Assert.Equal("Bolt", body.GetHiddenData(0, "cInvCode", 0));
            // Rows can be addressed by index or by their AutoID key.
            Assert.Equal("Nut", body.GetData("b2", "cInvCode", 0));
            Assert.Equal("01", body.GetRowData(0, 0)["cInvCode"]);
            // Only indexes 0 and 1 exist, and the exception names rowIndex.
            Assert.Equal("rowIndex", Assert.Throws<ArgumentOutOfRangeException>(() => body.GetRowHiddenData(2, 0)).ParamName);

            EditCellInfo changed = null;
            body.SourceDataChanged += (s, e) => changed = e.CellInfo;
            UAPValueChangeEventArgs extended = null;
            model.ExtendModelDelegateEventHandler += (s, e) =>
            {
                Assert.Equal(ExtendModelDelegateType.CellChanged, e.DelegateType);
                extended = (UAPValueChangeEventArgs)e.EventArgsObj;
            };

            // The int 7 is stored as "7" in entity row b2, and SourceDataChanged reports the row
            // key and cell. The model also raises a CellChanged extension event with old value ""
            // and new value "7".
            body.SetData(1, "iQuantity", 7);
            Assert.Equal("7", body.DataEntity.BizEntityRows["b2"].RowData["iQuantity"]);
            Assert.Equal("b2", changed.RowKey);
            Assert.Equal("7", changed.CellData);
            Assert.Equal("", extended.OldValue);
            Assert.Equal("7", extended.NewValue);

            // Setting a reference column by row key changes the hidden code to "03", while the
            // shown value stays "Bolt".
            body.SetData((object)"b1", "cInvCode", "03");
            Assert.Equal("Bolt", changed.CellData);
            Assert.Equal("03", changed.CellHiddenData);
        }

        [Fact]
        public void EditorCustomisationIsWrittenBackToTheEntityColumn()
        {
            var body = Model().DataSources["body"];
            var number = (NumberInfo)body.Columns.Single(c => c.Key == "iQuantity").BusinessInfo;
            // noedit='1' makes the entity column read-only, and length sets MaxLength to 8.
            // defaultvalue reaches the base table column, and ZeroAllowable ends up false.
            number.MergeCustomInfo(new ColumnCustomInfo("iQuantity", XElement.Parse("<c noedit='1' length='8' defaultvalue='1'/>"), "zh-CN"), true);
            var column = body.DataEntity.BizEntityColumns["iQuantity"];
            Assert.True(column.ReadOnly);
            Assert.False(column.ZeroAllowable);
            Assert.Equal(8, column.MaxLength);
            Assert.Equal("1", body.DataEntity.Data.BaseTable.Columns["iQuantity"].DefaultValue);
        }

        [Fact]
        public void RowsAreCopiedAndCleared()
        {
            var body = Model().DataSources["body"];
            var added = new List<RowEventArgs>();
            int resets = 0;
            body.SourceRowAdd += (s, e) => added.Add(e);
            body.SourceDataReset += (s, e) => resets++;

            // Copying b1 appends a row with a new key at index 2, holding b1's values; the add
            // event reports it with RowIndex -1.
            body.CopyRows(new List<string> { "b1" });
            Assert.Equal(3, body.GetCount());
            var newKey = (string)added.Single().RowInfo.RowKey;
            Assert.NotEqual("b1", newKey);
            Assert.Equal(-1, added.Single().RowIndex);
            Assert.Equal("Bolt", body.GetData(newKey, "cInvCode", 0));
            Assert.Equal(newKey, body.GetRowData(2, 0)["AutoID"]);

            // ClearData empties both the source and the base table, and raises one reset event.
            body.ClearData();
            Assert.Equal(0, body.GetCount());
            Assert.Empty(body.DataEntity.Data.BaseTable.Rows);
            Assert.Equal(1, resets);
        }

        [Fact]
        public void VoucherStateCommandsAddModifyAbandonAndCopy()
        {
            var model = Model();
            var head = model.DataSources["head"];
            var body = model.DataSources["body"];

            // An edit made after Modify is undone by Abondon, which brings back the formatted
            // "12.50".
            model.Modify();
            body.SetData(0, "iQuantity", "99");
            model.Abondon();
            Assert.Equal("12.50", body.GetData(0, "iQuantity", 0));

            // AddNew leaves one head row filled with the meta default maker and an empty body.
            // Abondon returns both to the loaded data.
            model.AddNew();
            Assert.Equal(1, head.GetCount());
            Assert.Equal("demo", head.GetData(0, "cMaker", 0));
            Assert.Equal(0, body.GetCount());
            model.Abondon();
            Assert.Equal("ann", head.GetData(0, "cMaker", 0));
            Assert.Equal(2, body.GetCount());

            // CopyData(true) clears the auto-created code but keeps the other head values and all
            // body rows. CopyData(false) keeps the code, and neither call changes the model.
            var copy = model.CopyData(true);
            Assert.Null(copy.Tables[0].Rows[0]["cCode"]);
            Assert.Equal("ann", copy.Tables[0].Rows[0]["cMaker"]);
            Assert.Equal(2, copy.Tables[1].Rows.Count);
            Assert.Equal("0001", model.CopyData(false).Tables[0].Rows[0]["cCode"]);
            Assert.Equal("0001", head.GetData(0, "cCode", 0));
        }

        [Fact]
        public void ActiveRowIsTheOldRuntimeBusinessCurrentKey()
        {
            var model = Model();
            var body = model.DataSources["body"];
            // Setting ActiveRowKey writes the key into CurrentPKValue of the old runtime's
            // business with the same entity id.
            model.OldRuntimeModelObj = new UFIDA.U8.UAP.UI.Runtime.Model.Voucher();
            model.OldRuntimeModelObj.Businesses.Add("body", new Business());
            body.ActiveRowKey = "b2";
            Assert.Equal("b2", model.OldRuntimeModelObj.Businesses["body"].CurrentPKValue);
            // An empty key is ignored, so the previous active row stays.
            body.ActiveRowKey = "";
            Assert.Equal("b2", body.ActiveRowKey);
        }

        [Fact]
        public void QueryVoucherTypeIsReadFromTheMeta()
        {
            var parameter = new BizModelParameter { BizModelMeta = Meta, BizModelType = BizModelTypeEnum.Voucher };
            // vouchertype in the meta gives the type; without it the type is Normal. A null data
            // set is accepted.
            Assert.Equal(VoucherTypeEnum.Queries, new VoucherBizModel(parameter, Data()).VoucherType);
            parameter.BizModelMeta = Meta.Replace(" vouchertype='Queries'", "");
            Assert.Equal(VoucherTypeEnum.Normal, new VoucherBizModel(parameter, null).VoucherType);
        }

        [Fact]
        public void ReadOnlyTableIsReadByPositionWithARowIndexColumn()
        {
            // A plain table source lists the table's columns plus a RowIndex column.
            var source = new DataSourceTable { Table = Data().Tables[1] };
            Assert.Equal(new[] { "AutoID", "cInvCode", "cInvName", "iQuantity", "Ghost", "RowIndex" }, source.Columns.Select(c => c.Key));
            Assert.Equal(2, source.GetCount());
            // A key of "1" reads row 1 by position, and RowIndex holds that position as an int.
            Assert.Equal("Nut", source.GetData("1", "cInvName", 0));
            Assert.Equal(1, source.GetData(1, "RowIndex", 0));
            // This source is read-only, so writes throw.
            Assert.Throws<NotSupportedException>(() => source.SetData(0, "cInvName", "x"));
        }

        [Fact]
        public void ViewStatesAreSwitchedByName()
        {
            var states = new ViewStateManager { new ViewState("browse"), new ViewState("edit") };
            var changed = new List<string>();
            states.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            states.GotoState("edit");
            Assert.Equal("edit", states.CurrentState.Name);
            states.GotoState(states["browse"]);
            Assert.Equal("browse", states.CurrentState.Name);
            // Two switches produced two PropertyChanged notifications.
            Assert.Equal(2, changed.Count);
            Assert.Throws<NotSupportedException>(() => states.GotoState("audit"));
            // An unknown name throws, and so does a new state object even with a known name, so
            // the target must be a state the manager holds.
            Assert.Throws<NotSupportedException>(() => states.GotoState(new ViewState("edit")));
        }
    }
}
