/*
 * Keeps the current trade ID in one static field and detects trade markers in resource strings;
 * TradeInfoServiceWrapper exposes the ID to COM, and ResourceServiceForTrade reads it when no
 * explicit ID is given.
 */
using System;
using System.Runtime.InteropServices;

namespace SelsaRo.U8.Framework.Resource
{
    /// <summary>
    /// 行业信息服务
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class TradeInfoService 
    {
        public static string StartFlag = "{@";
        public static string EndFlag = "}";
 
        #region 公共接口
        /// <summary>
        /// 由外部调用者获取或设置行业号,未设置时取缺省的行业号
        /// </summary>
        public static string TradeID
        {
            get
            {
                // A blank stored ID is replaced by GetDefaultTradeId, which returns "", so until
                // something sets it, TradeID stays empty and GetResourceService(null) yields null.
                if (TradeInfoService._sTradeId == null || TradeInfoService._sTradeId.Trim().Length == 0)
                {
                    TradeInfoService._sTradeId = GetDefaultTradeId();
                }
                return TradeInfoService._sTradeId;
            }
            set
            {
                // Null or blank values are ignored, so once set, the ID can be changed but not
                // cleared.
                if (value != null && value.Trim().Length > 0)
                {
                    TradeInfoService._sTradeId = value;
                }
            }
        }

        #endregion

        private static string GetDefaultTradeId()
        {
            return "";
        }

        /// <summary>
        /// 检查资源字符串是否为行业资源串
        /// </summary>
        /// <param name="sRes">资源字符串</param>
        /// <returns>是则返回true,否则返回false</returns>
        public static bool CheckTradeResource(string sRes)
        {
            // True when "{@" occurs and a "}" follows it: "ab{@X}" and "{@}" pass, while "}{@" and
            // "{@x" do not. The search for "}" starts at the "@", so the brace must come after the
            // marker.
            int start_pos = sRes.IndexOf(TradeInfoService.StartFlag);
            if (start_pos >= 0 && start_pos + 1 <= sRes.Length - 1)
            {
                int end_pos = sRes.IndexOf(TradeInfoService.EndFlag, start_pos + 1);
                if (end_pos > start_pos)
                {
                    return true;
                }
            }
            return false;
        }

        #region private member
        //私有
        private static string _sTradeId = "";

        #endregion

    }

    #region COM wrapper class

    /// <summary>
    /// 行业信息服务的COM组件
    /// </summary>
    [Guid("DDFCB2A4-514A-48b1-B657-6875441DF605")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class TradeInfoServiceWrapper
    {
        public TradeInfoServiceWrapper() { }

        /// <summary>
        /// 设置当前的行业号
        /// </summary>
        /// <param name="TradeID">行业号</param>
        public void SetTradeID(string TradeID)
        {
            // Goes through the TradeID setter, so a blank ID from COM leaves the current one
            // unchanged.
            SelsaRo.U8.Framework.Resource.TradeInfoService.TradeID = TradeID;
        }

        /// <summary>
        /// 获取当前的行业号
        /// </summary>
        /// <returns>行业号</returns>
        public string GetTradeID()
        {
            return SelsaRo.U8.Framework.Resource.TradeInfoService.TradeID;
        }

    }
#endregion
}
