using System.Collections.Generic;

namespace UFIDA.U8.UAP.UI.Runtime.Model
{
    /// <summary>
    /// The old runtime's voucher: one Business per entity id, each holding that entity's current
    /// row. The host fills Businesses and hands the voucher to UIModelBase.OldRuntimeModelObj.
    /// </summary>
    public class Voucher
    {
        private readonly Dictionary<string, Business> _businesses = new Dictionary<string, Business>();

        public Dictionary<string, Business> Businesses
        {
            get { return _businesses; }
        }
    }

    /// <summary>
    /// One entity of the old runtime's voucher.
    /// </summary>
    public class Business
    {
        /// <summary>
        /// Primary-key value of the entity's current row; null before a row is chosen.
        /// </summary>
        public string CurrentPKValue { get; set; }
    }
}
