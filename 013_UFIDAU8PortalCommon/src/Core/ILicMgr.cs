/*
 * Contract for LicMgr: group keys under sub ids, remove them, look up an entry, and raise register
 * and deregister events that can refuse a change.
 */
using System.Collections;

namespace UFIDA.U8.Portal.Common.Core
{
    public interface ILicMgr
    {
        bool Add(object subid, object key);
        bool Remove(object key);
        bool RemoveAll(object subid);
        ILicEntry GetItem(object subid);
        ICollection Entries
        { get; }

        event LicHandleDelegate RegisterHandler;

        event LicHandleDelegate DeRegisterHandler;
    }

}
