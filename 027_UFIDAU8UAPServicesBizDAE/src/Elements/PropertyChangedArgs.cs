/*
 * Event data for a property change. It holds the object that changed and its value before the
 * change. PhysicsTableColumn raises it with the former primary-key flag, and PhysicsTable reads
 * both fields.
 */
using System;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// 属性发生修改后，事发的参数
    /// </summary>
    public class PropertyChangedArgs:EventArgs
    {
        /// <summary>
        /// Typed as object, so handlers must cast. PhysicsTable, for instance, unboxes it to bool.
        /// </summary>
        private object _previousValue;
        /// <summary>
        /// 属性修改后，属性的原始值
        /// </summary>
        public object PreviousValue
        {
            get { return _previousValue; }
        }

        private object _changeObject;
        /// <summary>
        /// 属性修改后，引起修改的对象. 这个对象可能就是名称对象修改后的对象。
        /// </summary>
        public object ChangedObject
        {
            get { return _changeObject; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="changedObject">属性对象修改后，修改的对象。</param>
        /// <param name="previousValue">原始值，修改前对象的值。</param>
        public PropertyChangedArgs(object changedObject, object previousValue)
        {
            this._changeObject = changedObject;
            this._previousValue = previousValue;
        }
    }

}
