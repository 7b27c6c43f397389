/*
 * Carries named results from a closed audit form to AfterBatchAudit subscribers, in a string-keyed
 * dictionary created empty for each instance.
 */
using System;
using UFIDA.U8.Audit.BusinessInfo;
using UFIDA.U8.Audit.WorkList;
using UFIDA.U8.Audit.WorkListHandler;
using UFIDA.U8.Controls;
using System.Windows.Threading;
using System.Collections.Generic;

namespace UFIDA.U8.Audit.ServiceProxy
{
    public class ServiceProxyEventArgs : EventArgs
    {
        private Dictionary<string, object> _returnValues;
        public ServiceProxyEventArgs()
        {
            _returnValues = new Dictionary<string, object>();
        }
        /// <summary>
        /// The property cannot be reassigned, but the dictionary itself can change; ServiceProxy
        /// fills it with Add, which throws on a repeated key.
        /// </summary>
        public Dictionary<string, object> ReturnValues
        {
            get { return _returnValues; }
        }
    }
}
