/*
 * Builds a tree of resource namespaces from XML. Each ResNameSpace element with a Key becomes a
 * node holding ResourcePackage objects, keyed by the file names from its ResFiles/ResFile Path
 * attributes, and child nodes keyed by namespace. Every node and package created from one root
 * receives the same cache list and ResFileDir at creation. Lookups split a dotted id, walk down
 * through children named by successive segments, and search packages deepest first, trying each
 * node's own packages on the way back up. Load and UnLoad walk the whole tree, Merge adds entries
 * whose keys are absent, and FindBaseResourceFile reports which package's file holds an id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using System.Collections;
using System.Xml.Linq;

namespace SelsaRo.U8.Framework.Resource
{
    [ComVisible(false)]
    public class ResourceNameSpace
    {
        /// <summary>
        /// Copied into every package and child when CreateResourceDir creates them, so it must be
        /// set before that call; later changes do not reach them.
        /// </summary>
        public string ResFileDir = "";

        public ResourceNameSpace()
        {
            _childs = new Dictionary<object, object>();
            _resPkgs = new Dictionary<object, object>();
        }

        /// <summary>
        /// The cache list is handed to every package and child so that loaded packages register in
        /// one shared list.
        /// </summary>
        public ResourceNameSpace(System.Collections.IList resCache)
        {
            _resCache = resCache;
            _childs = new Dictionary<object, object>();
            _resPkgs = new Dictionary<object, object>();
        }

        private System.Collections.IList _resCache;

        private string _nameSpace;
        /// <summary>
        /// Keys are namespace strings for children and file names for packages, stored as object;
        /// string equality makes matches case-sensitive.
        /// </summary>
        private Dictionary<object, object> _childs;
        private Dictionary<object, object> _resPkgs;

        public Dictionary<object, object> Childs
        {
            get { return _childs; }
            set { _childs = value; }
        }

        public Dictionary<object, object> ResourcePackages
        {
            get { return _resPkgs; }
            set { _resPkgs = value; }
        }

        public string NameSpace
        {
            get { return _nameSpace; }
            set { _nameSpace = value; }
        }

        /// <summary>
        /// Does nothing unless the element is named ResNameSpace and has a Key attribute. Three
        /// specific files are loaded at once and the rest wait for a lookup or Load. A repeated
        /// Path or child Key replaces the earlier entry without unloading it.
        /// </summary>
        public void CreateResourceDir(XElement nameSpaceNode)
        {
            if (nameSpaceNode != null && nameSpaceNode.NodeType == XmlNodeType.Element
                && nameSpaceNode.Name == "ResNameSpace")
            {
                XAttribute nameSpaceName = nameSpaceNode.Attribute("Key");
                if (nameSpaceName != null)
                {
                    this.NameSpace = nameSpaceName.Value;
                    #region 下级ResFiles
                    XElement resFilesNode = nameSpaceNode.Element("ResFiles");
                    if (resFilesNode != null)
                    {
                        IEnumerable<XElement> resFileNodes = resFilesNode.Elements();
                        foreach (XElement resFileNode in resFileNodes)
                        {
                            if (resFileNode.NodeType == XmlNodeType.Element && resFileNode.Name == "ResFile")
                            {
                                XAttribute resFileAttr = resFileNode.Attribute("Path");
                                if (resFileAttr == null) continue;
                                ResourcePackage resPkg = new ResourcePackage(_resCache);
                                resPkg.ResFileName = resFileAttr.Value;
                                resPkg.ResFileDir = ResFileDir;

                                // Lowercasing lets the three names match in any case. Load runs
                                // before the package is stored in the dictionary.
                                switch (resPkg.ResFileName.ToLower())
                                {
                                    case "string.u8.aa.u8login":
                                    case "string.u8.aa.loginbo":
                                    case "string.u8.aa.ufheronreport":
                                        resPkg.Load();
                                        break;
                                    default:
                                        break;
                                }
                                lock (_resPkgs)
                                {
                                    _resPkgs[resPkg.ResFileName] = resPkg;
                                }
                            }
                        }
                    }
                    #endregion
                    // Only direct ResNameSpace children are taken; each child reads its own
                    // ResFiles and deeper namespaces in its recursive call.
                    IEnumerable<XElement> nsElements = nameSpaceNode.Elements("ResNameSpace");
                    foreach (XElement childNode in nsElements)
                    {
                        if (childNode.NodeType == XmlNodeType.Element)
                        {
                            ResourceNameSpace childNs = new ResourceNameSpace(_resCache);
                            childNs.ResFileDir = ResFileDir;
                            childNs.CreateResourceDir(childNode);
                            lock (_childs)
                            {
                                _childs[childNs.NameSpace] = childNs;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Loads every package in the tree. ResourcePackage.Load returns early for packages that
        /// are already loaded, so the eagerly loaded ones are not read twice. The dictionaries are
        /// not locked during this walk.
        /// </summary>
        public void Load()
        {
            if (_resPkgs != null && _resPkgs.Count > 0)
            {
                foreach (object pkg in _resPkgs.Values)
                {
                    ResourcePackage rp = pkg as ResourcePackage;
                    if (rp != null)
                    {
                        rp.Load();
                    }
                }
            }
            if (_childs != null && _childs.Count > 0)
            {
                foreach (object ns in _childs.Values)
                {
                    ResourceNameSpace rns = ns as ResourceNameSpace;
                    if (rns != null)
                    {
                        rns.Load();
                    }
                }
            }
        }
        /// <summary>
        /// The lock on the node serialises UnLoad calls on the same node. Each package is unloaded
        /// and then removed from the shared cache under its SyncRoot. An exception from one package
        /// is logged and the loop moves on. Both dictionaries are cleared afterwards, so the node
        /// ends up empty and a later Load finds nothing to load.
        /// </summary>
        public void UnLoad()
        {
            lock (this)
            {
                if (_resPkgs != null && _resPkgs.Count > 0)
                {
                    try
                    {
                        foreach (object pkg in _resPkgs.Values)
                        {
                            try
                            {
                                ResourcePackage rp = pkg as ResourcePackage;
                                if (rp != null)
                                {
                                    rp.UnLoad();
                                    if (_resCache != null && _resCache.Contains(rp))
                                    {
                                        lock (_resCache.SyncRoot)
                                        {
                                            _resCache.Remove(rp);
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                string Msg = "资源包卸载错误!" + e.Message + e.StackTrace;
                                ResSrvCommon.WriteResLog(Msg);
                            }
                        }
                        _resPkgs.Clear();
                    }
                    catch (Exception e)
                    {
                        string Msg = "资源包卸载错误!" + e.Message + e.StackTrace;
                        ResSrvCommon.WriteResLog(Msg);
                    }
                }
                if (_childs != null && _childs.Count > 0)
                {
                    try
                    {
                        foreach (object ns in _childs.Values)
                        {
                            try
                            {
                                ResourceNameSpace rns = ns as ResourceNameSpace;
                                if (rns != null) rns.UnLoad();
                            }
                            catch (Exception e)
                            {
                                string Msg = "资源包卸载错误!" + e.Message + e.StackTrace;
                                ResSrvCommon.WriteResLog(Msg);
                            }
                        }
                        _childs.Clear();
                    }
                    catch (Exception e)
                    {
                        string Msg = "资源包卸载错误!" + e.Message + e.StackTrace;
                        ResSrvCommon.WriteResLog(Msg);
                    }
                }
            }
        }

        /// <summary>
        /// Example: with root "U8" holding child "SCM", the id "U8.SCM.Sale.Title" splits into four
        /// segments (maxIdx 3). The root matches "U8", moves to child "SCM", which looks for a
        /// child "Sale". Failing that, SCM's packages are searched, then the root's. It returns
        /// null when nothing matches. If the first segment is not this node's name, only this
        /// node's packages are searched. A null resId throws.
        /// </summary>
        public String GetString(string resId, string cultureName)
        {
            string[] nameSpaces = resId.Split(new char[] { '.' });
            int maxIdx = nameSpaces.Length - 1;
            int currentIdx = 0;
            if (this._nameSpace == nameSpaces[currentIdx])
            {
                return __GetString(resId, cultureName, nameSpaces, maxIdx, currentIdx);
            }
            else
            {
                return GetStringIterator(resId, cultureName);
            }
        }

        /// <summary>
        /// currentIdx equal to maxIdx means every segment has been consumed, so only this node's
        /// packages are searched. Otherwise, a child whose name matches the next segment is tried
        /// first, and a null from it falls through to this node's packages.
        /// </summary>
        private string __GetString(string resId, string cultureName, string[] nameSpaces, int maxIdx, int currentIdx)
        {
            if (currentIdx == maxIdx)
            {
                return GetStringIterator(resId, cultureName);
            }
            else if (currentIdx < maxIdx)
            {
                if (_childs != null && _childs.Count > 0)
                {
                    currentIdx++;
                    String v = null;
                    if (this.Childs.ContainsKey(nameSpaces[currentIdx]))
                    {
                        ResourceNameSpace child = this.Childs[nameSpaces[currentIdx]] as ResourceNameSpace;
                        if (child != null)
                        {
                            v = child.__GetString(resId, cultureName, nameSpaces, maxIdx, currentIdx);
                            if (v != null) return v;
                        }
                    }
                }
                return GetStringIterator(resId, cultureName);
            }
            return null;
        }

        /// <summary>
        /// The first package returning non-null wins, in the dictionary's enumeration order. Each
        /// probe counts an access on that package and may load or reload its assembly.
        /// </summary>
        private string GetStringIterator(string resId, string cultureName)
        {
            if (this._resPkgs != null)
            {
                foreach (ResourcePackage rp in this._resPkgs.Values)
                {
                    string resStr = rp.GetString(resId, cultureName);
                    if (resStr != null) { return resStr; }
                }
            }
            return null;
        }

        /// <summary>
        /// Skips the namespace walk and searches only this node's own packages.
        /// </summary>
        public string GetStringQuickly(string resId, string cultureName)
        {
            return GetStringIterator(resId, cultureName);
        }


        /// <summary>
        /// Keys already present win, and the added children and packages are the same objects as in
        /// the other tree, not copies. The ref parameter is never reassigned.
        /// </summary>
        public void Merge(ref ResourceNameSpace resNameSpace)
        {
            if (resNameSpace != null && resNameSpace.Childs != null)
            {
                foreach (Object oNs in resNameSpace.Childs.Values)
                {
                    ResourceNameSpace ns = oNs as ResourceNameSpace;
                    if (!this._childs.ContainsKey(ns._nameSpace))
                    {
                        this._childs.Add(ns._nameSpace, ns);
                    }
                }
                foreach (Object oPkg in resNameSpace._resPkgs.Values)
                {
                    ResourcePackage pkg = oPkg as ResourcePackage;
                    if (!this._resPkgs.ContainsKey(pkg.ResFileName))
                    {
                        this._resPkgs.Add(pkg.ResFileName, pkg);
                    }
                }
            }
        }
       

        /// <summary>
        /// Follows the same walk as GetString but returns ResFileDir plus the file name of the
        /// package that answered. Because it probes through package GetString with "zh-CN", it also
        /// loads packages, may reload them for that culture, and raises their access counts.
        /// </summary>
        public string FindBaseResourceFile(string resId)
        {
            string[] nameSpaces = resId.Split(new char[] { '.' });
            int maxIdx = nameSpaces.Length - 1;
            int currentIdx = 0;
            string sFile = null;
            if (this._nameSpace == nameSpaces[currentIdx])
            {
                if (__FindBaseResourceFile(resId, nameSpaces, maxIdx, currentIdx, out sFile)) return sFile;
                return null;
            }
            else
            {
                if (MatchResId(resId, out sFile)) return sFile;
                return null;
            }
        }

        /// <summary>
        /// Unlike __GetString, it stops at the first child with a matching name. If that child
        /// fails, break leaves the loop and this node's packages are tried.
        /// </summary>
        private bool __FindBaseResourceFile(string resId, string[] nameSpaces, int maxIdx, int currentIdx, out string sResFile)
        {
            sResFile = null;
            if (currentIdx == maxIdx)
            {
                return MatchResId(resId, out sResFile);
            }
            else if (currentIdx < maxIdx)
            {
                if (_childs != null && _childs.Count > 0)
                {
                    currentIdx++;
                    foreach (ResourceNameSpace rns in _childs.Values)
                    {
                        if (rns._nameSpace == nameSpaces[currentIdx])
                        {
                            if (!rns.__FindBaseResourceFile(resId, nameSpaces, maxIdx, currentIdx, out sResFile))
                            {
                                break;
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                }
                return MatchResId(resId, out sResFile);
            }
            return false;
        }

        /// <summary>
        /// The path is plain concatenation, e.g. directory "Res\" and file "String.U8.AA" give
        /// "Res\String.U8.AA".
        /// </summary>
        private bool MatchResId(string resId, out string sFileName)
        {
            sFileName = null;
            if (_resPkgs != null)
            {
                foreach (ResourcePackage rp in this._resPkgs.Values)
                {
                    string resStr = rp.GetString(resId, "zh-CN");
                    if (resStr != null) { sFileName = this.ResFileDir + rp.ResFileName; return true; }
                }
            }
            return false;
        }
    }
}
