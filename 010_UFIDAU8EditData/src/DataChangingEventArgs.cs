/*
 * Carries a pending cell change to handlers, which can veto it through Cancel. The shorter
 * constructors forward to the four-argument one, passing null for the hidden and additional data.
 */
using System;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 单元格数据发生修改事件。在数据值修改之前。
    /// </summary>
    public class DataChangingEventArgs : EventArgs
    {
        public DataChangingEventArgs() { }
        public DataChangingEventArgs(EditCellInfo cellInfo, object newData)
            : this(cellInfo, newData, null, null)
        {
        }
        public DataChangingEventArgs(EditCellInfo cellInfo, object newData, object newHiddenData)
            : this(cellInfo, newData, newHiddenData, null)
        {
        }
        public DataChangingEventArgs(EditCellInfo cellInfo, object newData, object newHiddenData, object additionalData)
        {
            CellInfo = cellInfo;
            NewData = newData;
            // NewData and EditData.NewValue start out equal but are separate properties, so
            // changing one later does not update the other. The parameterless constructor leaves
            // EditData null.
            EditData = new EditDataItem { NewValue = newData, NewHiddenValue = newHiddenData, AdditionalData = additionalData };
        }


        public EditCellInfo CellInfo { get; set; }

        /// <summary>
        /// 将要修改成的值。
        /// </summary>
        public object NewData { get; set; }

        /// <summary>
        /// 将要修改成的数据对象。
        /// </summary>
        public EditDataItem EditData { get; set; }

        /// <summary>
        /// 发起者是否取消本次修改。
        /// </summary>
        public bool Cancel { get; set; }
    }
}
