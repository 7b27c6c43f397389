/*
 * Carries an extension request's kind and argument to handlers, and brings back any result a
 * handler stores.
 */
using System;
using UFIDA.U8.UAP.Runtime.BizModel;

namespace UFIDA.U8.UAP.Runtime.UIModel
{
    public class ExtendModelDelegateEventArgs : EventArgs
    {
        public ExtendModelDelegateType DelegateType { get; set; }

        public object EventArgsObj { get; set; }

        public object EventResultObj { get; set; }
  
    }
}
