/*
 * Describes one column being generated automatically for a property. Because it derives from
 * CancelEventArgs, a handler can set Cancel, and because Column has a public setter, the handler
 * can also swap in a different column object.
 */
using System;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// 自动生成列
    /// </summary>
    public class TendGridAutoGeneratingColumnEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TendGridAutoGeneratingColumnEventArgs(string propertyName, Type propertyType, TendGridColumn column) : base()
        {
            // PropertyName and PropertyType are fixed once set here; only Column stays writable
            // afterwards.
            this.Column = column;
            this.PropertyName = propertyName;
            this.PropertyType = propertyType;
        }

        /// <summary>
        /// 属性
        /// </summary>
        public TendGridColumn Column { get; set; }

        /// <summary>
        /// 属性
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// 属性
        /// </summary>
        public Type PropertyType { get; private set; }
    }
}
