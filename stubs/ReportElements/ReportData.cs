// Stand-in for the report engine's login wrapper (UFIDA.U8.UAP.Services.ReportData.U8LoginInfor), part of
// the report engine host that is not in the repository: the U8Login object a report runs under.
using System;

namespace UFIDA.U8.UAP.Services.ReportData
{
    [Serializable]
    public class U8LoginInfor
    {
        public U8LoginInfor(U8Login.clsLogin login)
        {
            U8LoginClass = login;
        }

        public U8Login.clsLogin U8LoginClass { get; private set; }
    }
}
