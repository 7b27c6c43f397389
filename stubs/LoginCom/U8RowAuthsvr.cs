// Stand-in for the row-permission COM server (U8RowAuthsvr): answers a user's grants on a business object
// from the login stand-in's setting RowAuth.<user>.<object>; no setting means no restriction ("").
using System;

namespace U8RowAuthsvr
{
    public interface clsRowAuth
    {
        void Init(string adoConnection, string userId);
        string GetAuthString(string busObject, string classCode, string funcId);
        string GetAuthString2(string busObject, string classCode, string funcId);
        string GetAuthStringEx(string busObject, string classCode, string funcId);
    }

    [Serializable]
    public class clsRowAuthClass : clsRowAuth
    {
        private string userId;

        public void Init(string adoConnection, string userId)
        {
            this.userId = userId;
        }

        /// <summary>The granted ids as a SQL list, "1=2" when nothing is granted, "" without restriction.</summary>
        public string GetAuthString(string busObject, string classCode, string funcId)
        {
            string granted = U8Login.LoginSettings.Get("RowAuth." + userId + "." + busObject);
            if (granted == null)
                return "";
            if (granted.Trim() == "")
                return "1=2";
            return "'" + string.Join("','", granted.Replace("'", "''").Split(',')) + "'";
        }

        public string GetAuthString2(string busObject, string classCode, string funcId)
        {
            return GetAuthString(busObject, classCode, funcId);
        }

        public string GetAuthStringEx(string busObject, string classCode, string funcId)
        {
            return GetAuthString(busObject, classCode, funcId);
        }
    }
}
