/*
 * Pairs a table ID with a name, both public and mutable. The parameterless constructor sets both
 * to empty strings rather than null, and InstanceCollections is a plain list of these pairs.
 */
using System.Collections.Generic;

namespace UFIDA.U8.UAP.JoinQuery.DataEntity
{
    public class Instance
    {
        public string TableID = string.Empty;
        public string Name = string.Empty;
        public Instance(string tableID, string name)
        {
            this.TableID = tableID;
            this.Name = name;
        } 
        public Instance() : this(string.Empty, string.Empty) { }
    }

    public class InstanceCollections : System.Collections.Generic.List<Instance> { }
}
