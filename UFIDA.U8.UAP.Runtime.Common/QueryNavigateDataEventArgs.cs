using System;

namespace UFIDA.U8.UAP.Runtime.Common
{
    /// <summary>
    /// What a navigation-area data request asks for: the table and the where part of its query.
    /// </summary>
    public class QueryNavigateDataEventArgs : EventArgs
    {
        public string QueryTableName { get; set; }

        public string QueryWherePart { get; set; }
    }
}
