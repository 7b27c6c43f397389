/*
 * Menu item identified by ItemID, with a caption and an open dictionary of extra properties.
 * Equality and hashing both use only ItemID, so lookups such as CustomizedList.GetElement or
 * dictionary keys find an item by its id.
 */
using System.Collections.Generic;
using UFIDA.U8.Portal.Common.Utils;
namespace UFIDA.U8.Portal.Common.Core
{
    public class BizMenuItem
    {
        /// <summary>
        /// The dictionary is created once and exposed by reference. Callers change its contents;
        /// they cannot replace it.
        /// </summary>
        private Dictionary<object, object> m_propertys = new Dictionary<object, object>();
        private string m_ItemID = string.Empty;
        private string m_Caption = string.Empty;
        public BizMenuItem()
        {
        }
        public BizMenuItem(string itemID)
            : this()
        {
            ItemID = itemID;
        }
        public BizMenuItem(string itemID, string caption)
            : this(itemID)
        {
            Caption = caption;
        }

        public Dictionary<object, object> Propertys
        {
            get
            {
                return m_propertys;
            }
        }
        public string ItemID
        {
            get
            {
                return m_ItemID;
            }
            set
            {
                m_ItemID = value;
            }
        }
        public string Caption
        {
            get
            {
                return m_Caption;
            }
            set
            {
                m_Caption = value;
            }
        }

        public override bool Equals(object obj)
        {
            bool result = false;

            // The type check means the cast is never null here. Items with the same ItemID are
            // equal whatever their captions: ("A","x") equals ("A","y"). ItemID compares ordinally
            // and is case-sensitive.
            if (obj is BizMenuItem && IsNotNull(CastToBizMenuItem(obj)) && CastToBizMenuItem(obj).ItemID == ItemID)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The hash is based on ItemID, as Equals is, so equal items hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            return ItemID == null ? 0 : ItemID.GetHashCode();
        }

        /// <summary>
        /// Returns null for anything that is not a BizMenuItem.
        /// </summary>
        BizMenuItem CastToBizMenuItem(object obj)
        {
            if (obj is BizMenuItem)
            {
                return obj as BizMenuItem;
            }
            return null;
        }
        bool IsNotNull(object obj)
        {
            return obj != null;
        }
    }
}
