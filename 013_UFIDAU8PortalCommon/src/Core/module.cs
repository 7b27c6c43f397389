/*
 * Plain data describing one module: id, name, implementing class, category, menu id, description,
 * extension, image, configuration and order.
 */
namespace UFIDA.U8.Portal.Common.Core
{
    public class Module
    {
        public string ModuleID
        {
            get;
            set;
        }
        public string ModuleName
        {
            get;
            set;
        }
        public string ImplClass
        {
            get;
            set;
        }
        public string Category
        {
            get;
            set;
        }
        public string MenuID
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }
        public string Extension
        {
            get;
            set;
        }
        public string ImageName
        {
            get;
            set;
        }
        public string ModuleConfig
        {
            get;
            set;
        }
        public int Order
        {
            get;
            set;
        }
        /// <summary>
        /// Equals and GetHashCode both go by ModuleID, so equal modules hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Anything that is not a Module, including null, is unequal. ModuleID compares
            // ordinally and is case-sensitive, so "m1" and "M1" differ, and two modules with a
            // null ModuleID are equal.
            Module module = obj as Module;
            if (module != null && this.ModuleID == module.ModuleID)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // A null ModuleID hashes to 0, in line with two null ids being equal.
            return ModuleID == null ? 0 : ModuleID.GetHashCode();
        }
    }
}
