/*
 * A text column that edits through a DropDownList filled from a pipe-separated option list, with
 * single or multiple selection. One DropDownList is created lazily and reused for every edit.
 * GenerateEditingElement clears its selection, copies the column's settings onto it and binds it.
 * EnsureCellEdit joins the selected values with TextSplitter, writes them under key + "___value"
 * in the current row, and returns the shown text. LimitedInput and ButtonVisibility also reach the
 * shared list immediately once it exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.ObjectModel;
using System.Collections;

namespace ELRIVEL.Controls
{
    public class TendGridListColumn : TendGridTextColumn
    {
        public ObservableCollection<ListData> ListDatas
        {
            get
            {
                return _listDatas;
            }
        }

        public SelectionMode SelectionMode { get; set; }

        public char TextSplitter { get; set; }

        /// <summary>
        /// Set by GenerateEditingElement; EnsureCellEdit reads its row slot to know where to write
        /// the joined values.
        /// </summary>
        private TendGridCell _currentCell;

        private String _listStrings;

        /// <summary>
        /// A single instance shared by all edits. ListDatas is assigned once, and later ListStrings
        /// changes still reach it because the same collection is cleared and refilled.
        /// </summary>
        private DropDownList _dropdownlist;

        private bool _limitedInput = true;

        private System.Windows.Visibility _buttonVisibility;
        public String ListStrings
        {
            get
            {
                return _listStrings;
            }
            set
            {
                _listStrings = value;
                convert2ListDataFormat();
            }
        }

        public bool LimitedInput
        {
            get
            {
                return _limitedInput;
            }
            set
            {
                _limitedInput = value;
                if (_dropdownlist != null)
                {
                    _dropdownlist.LimitedInput = value;
                }
            }
        }

        public Visibility ButtonVisibility
        {
            get
            {
                return _buttonVisibility;
            }
            set
            {
                _buttonVisibility = value;
                if (_dropdownlist != null)
                {
                    _dropdownlist.ButtonVisibility = value;
                }
            }
        }

        private ObservableCollection<ListData> _listDatas = new ObservableCollection<ListData>();

        public TendGridListColumn()
            : base()
        {
            BindingTarget = TendGridCustomButton.TextProperty;
            // Runs through the setter while the drop-down list does not exist yet, so only the
            // field changes.
            LimitedInput = true;
            SelectionMode = SelectionMode.Single;
            TextSplitter = ',';
            WithHiddenData = true;
        }
        
        protected override void CancelCellEdit(FrameworkElement editingElement, object uneditedValue)
        {
            DropDownList dropDownList = editingElement as DropDownList;
            if (dropDownList != null)
            {
                string text = uneditedValue as string;
                dropDownList.Text = text ?? string.Empty;
            }
        }

        protected override object EnsureCellEdit(FrameworkElement editedElement)
        {
            DropDownList ddl = editedElement as DropDownList;
            ddl.EnsureText();

            IList listdatas = ddl.SelectedListDatas;

            // Nothing is written when no item is selected. A separator goes before every item
            // after the first; for example, values "0" and "2" with ',' give "0,2", and an empty
            // first value gives ",2".
            if (listdatas.Count > 0)
            {
                string value = "";
                for (int i = 0; i < listdatas.Count; i++)
                {
                    ListData ld = listdatas[i] as ListData;
                    string v = ld.Value;
                    if (!string.IsNullOrEmpty(v))
                    {
                        if (i > 0)
                        {
                            value += TextSplitter.ToString();
                        }
                        value += v;
                    }
                }
                this.OwningGrid.DataConnection.SetData(_currentCell.OwningRow.Slot, key + "___value", value, BindingPath + "___value");
            }
            return ddl.Text;
        }

        /// <summary>
        /// Returns the Value of the drop-down's SelectedListData, or keeps the previous hidden
        /// value when nothing is selected.
        /// </summary>
        protected internal override object GetCellHiddenData(FrameworkElement editingElement, object OldHidden)
        {
            DropDownList ddl = editingElement as DropDownList;
            ListData ld = ddl.SelectedListData;
            if (ld != null)
            {
                return ld.Value;
            }
            return OldHidden;
        }

        public void ReloadList()
        {
        }

        protected override FrameworkElement GenerateEditingElement(TendGridCell cell, object dataItem)
        {
            this._currentCell = cell;
            if (_dropdownlist == null)
            {
                _dropdownlist = new DropDownList();
                _dropdownlist.ListDatas = this.ListDatas;
            }
            DropDownList ddl = _dropdownlist;
            // The shared list still holds the previous edit's selection, so it is cleared before
            // the new cell's settings and binding are applied.
            ddl.ClearSelection();

            ddl.VerticalAlignment = VerticalAlignment.Stretch;
            ddl.LimitedInput = LimitedInput;
            ddl.ButtonVisibility = ButtonVisibility;
            ddl.SelectionMode = SelectionMode;
            ddl.TextSplitter = TextSplitter;
            if (Binding != null || !DesignerProperties.IsInDesignTool)
            {
                // Binds the drop-down's target property through NoFormatBinding, so the editor
                // shows the raw bound value.
                _dropdownlist.SetBinding(this.BindingTarget, this.NoFormatBinding);
            }
            return ddl;
        }

        /// <summary>
        /// Numbers entries from 0 and uses the piece as both Text and Content; "Red|Blue" yields
        /// values "0" and "1", and these values are what EnsureCellEdit joins.
        /// </summary>
        private void convert2ListDataFormat()
        {
            string[] list = _listStrings.Split('|');
            _listDatas.Clear();
            for (int i = 0; i < list.GetLength(0);i++ )
            {
                string item = list[i];
                _listDatas.Add(new ListData() { Text = item, Content = item, Value=i.ToString()});
            }
           
        }
    }
}
