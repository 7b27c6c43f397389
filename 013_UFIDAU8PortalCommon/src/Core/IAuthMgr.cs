/*
 * Contract for AuthMgr: add sub ids, remove or clear them subject to Licencehandle, and list the
 * ids held.
 */
using System.Collections;

namespace UFIDA.U8.Portal.Common.Core
{
    /// <summary>
    /// IAuthMgr
    /// </summary>
    public interface IAuthMgr
    {
        bool Add(object subid);
        bool Remove(object subid);
        bool Clear();

        ICollection Itmes
        { get; }

        LicenceHandleDelegate Licencehandle
        { get; set; }
    }

}
