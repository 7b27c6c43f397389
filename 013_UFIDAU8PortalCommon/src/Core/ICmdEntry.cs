/*
 * Declares a command entry described by string fields (ID, assembly, interface and type names,
 * type, parent ID, parameter), a Tag object and a parameterless Run method.
 */
using System;

namespace UFIDA.U8.Portal.Common.Core
{
    public interface ICmdEntry
    {
        string ID { get; set; }
        string AssemblyName { get; set; }
        string InterfaceName { get; set; }
        string TypeName { get; set; }
        string Type { get; set; }
        string ParentID { get; set; }
        object Tag { get; set; }
        string Parameter { get; set; }

        void Run();
    }
}
