/*
 * Plain data holder for one command entry. CmdDictionary fills ID, AssemblyName, InterfaceName,
 * TypeName, Type and Parameter from XML attributes; ParentID and Tag are left unset there.
 */
using System;
using System.Reflection;

namespace UFIDA.U8.Portal.Common.Core
{
    public class CmdEntry:ICmdEntry
    {
        #region ICmdEntry Members

        public string ID
        {
            get;
            set;
        }

        public string AssemblyName
        {
            get;
            set;
        } 
       
        public string InterfaceName
        {
            get;
            set;
        } 
        public string TypeName
        {
            get;
            set;
        }
        
        public string ParentID
        {
            get;
            set;
        }
        public object Tag
        {
            get;
            set;
        }
        public string Type
        {
            get;
            set;
        }       
        public string Parameter
        {
            get;
            set;
        }
        /// <summary>
        /// Virtual and empty here, so running a plain CmdEntry does nothing.
        /// </summary>
        public virtual void Run()
        { 
        }
        #endregion
    }
}
