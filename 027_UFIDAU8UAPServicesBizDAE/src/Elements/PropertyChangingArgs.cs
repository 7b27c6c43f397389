using System.ComponentModel;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// 属性修改过程中的参数
    /// </summary>
    public class PropertyChangingArgs:CancelEventArgs
    {
        /// <summary>
        /// Cancellable event data that holds the object being changed and the value proposed for
        /// it.
        /// </summary>
        private object _proposedValue;
        /// <summary>
        /// 属性修改时属性的建议修改值
        /// </summary>
        public object ProposedValue
        {
            get { return _proposedValue; }
        }

        private object _changeObject;
        /// <summary>
        /// 属性修改时 引起属性修改的对象
        /// </summary>
        public object ChangedObject
        {
            get { return _changeObject; }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="changedObject">属性修改时引起修改的对象</param>
        /// <param name="proposedValue">属性对象修改時的建议值</param>
        /// <param name="cancel">是否取消属性对象的修改</param>
        /// <remarks>true -- 表示取消修改, false -- 表示可以修改, default value is false</remarks>
        public PropertyChangingArgs(object changedObject, object proposedValue, bool cancel)
            : base(cancel)
        {
            this._changeObject = changedObject;
            this._proposedValue = proposedValue;
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="changedObject">属性修改时引起修改的对象</param>
        /// <param name="proposedValue">属性对象修改時的建议值</param>
        /// <remarks>default value is false</remarks>
        public PropertyChangingArgs(object changedObject, object proposedValue)
        {
            this._changeObject = changedObject;
            this._proposedValue = proposedValue;
        }

    }
}
