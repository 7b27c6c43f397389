/*
 * Lazy singleton command table keyed by entry ID. On first access it downloads idt.xml for zh-CN
 * through LayoutClient and parses it. It then loads every Product element, and after that every
 * Biz element, as a CmdEntry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Practices.Composite.Layout;

namespace UFIDA.U8.Portal.Common.Core
{
    public class CmdDictionary : Dictionary<string, ICmdEntry>
    {
        /// <summary>
        /// Instance fills this on first read. It is assigned before Init runs, so if Init throws,
        /// later reads get a partly filled table.
        /// </summary>
        public static CmdDictionary _instance = null;
        public static CmdDictionary Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CmdDictionary();
                    _instance.Init();
                }
                return _instance;
            }
        }
        public void Init()
        {
            LayoutClient client = new LayoutClient();
            string idtContent = client.Download("idt.xml", "zh-CN", new Dictionary<string, object>());
            XElement idt = XElement.Parse(idtContent);

            //加载Product节点           
            LoadCmdEntry(idt, "Product");
            //加载Biz节点
            LoadCmdEntry(idt, "Biz");
        }
        private void LoadCmdEntry(XElement xml, string cmdEntryGrade)
        {
            // DescendantsAndSelf also matches the root element itself. All six attributes must be
            // present: a missing one makes Attribute return null, and .Value then throws.
            var cmdEntryList = from pro in xml.DescendantsAndSelf(cmdEntryGrade)
                               select new CmdEntry
                               {
                                   ID = pro.Attribute("ID").Value,
                                   AssemblyName = pro.Attribute("AssemblyName").Value,
                                   InterfaceName = pro.Attribute("InterfaceName").Value,
                                   TypeName = pro.Attribute("TypeName").Value,
                                   Type = pro.Attribute("Type").Value,
                                   Parameter = pro.Attribute("Parameter").Value
                               };

            foreach (CmdEntry e in cmdEntryList.ToList())
            {
                // The first entry for an ID wins, so a Product entry hides a Biz entry with the
                // same ID.
                if (!this.ContainsKey(e.ID))
                {
                    this.Add(e.ID, e);
                }
            }
        }        
    }
}
