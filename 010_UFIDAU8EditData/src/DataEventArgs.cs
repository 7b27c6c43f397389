/*
 * Carries a single object to event handlers in its Data property.
 */
using System;

namespace UFIDA.U8.Edit.Data
{
    public class DataEventArgs : EventArgs
    {
        /// <summary>
        /// 参照返回对象。
        /// </summary>
        public object Data { get; set; }
    }
}
