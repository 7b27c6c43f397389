/*
 * Row event arguments for a requested row operation; each constructor forwards to RowEventArgs,
 * and handlers set Cancel to stop the operation.
 */
namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 请求行操作事件参数。
    /// </summary>
    public class RequestRowOperationEventArgs : RowEventArgs
    {
        public RequestRowOperationEventArgs()
        {
        }
        public RequestRowOperationEventArgs(int rowIndex)
            : base(rowIndex)
        {
        }
        public RequestRowOperationEventArgs(EditRowInfo rowInfo)
            : base(rowInfo)
        {
        }

        /// <summary>
        /// 是否取消本次行操作。
        /// </summary>
        public bool Cancel { get; set; }
    }
}
