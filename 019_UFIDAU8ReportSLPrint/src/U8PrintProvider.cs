/*
 * Builds the data XML and style XML that page script renders when a report is printed, then passes
 * both strings to that script. Initialize must run first, because it stores the report and client
 * service that Update reads. Update gets print tasks from U8PrintDataProvider and generates one
 * data and one style document per task. It merges them through ComposeXML, can add runtime filter
 * labels to the header, and syncs the designer's page setting into the style. Print and
 * PrintPreview call Update, then queue a call to the page's print or preview function.
 */
using UFIDA.U8.Report.SLElements;
using UFIDA.U8.Report.SLServiceProxy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;
using System.IO;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Browser;
using System.Windows.Controls.Primitives;
using System.Xml;

namespace UFIDA.U8.Report.SLPrint
{
    public class U8PrintProvider : IPrintProvider
    {
        /// <summary>
        /// When true, Update calls PrintWithRuntimeFilter, which reads FilterArg, so FilterArg must
        /// be set before Update runs.
        /// </summary>
        private bool isReportRuntimeFilter;
        public bool IsReportRuntimeFilter
        {
            get
            {
                return isReportRuntimeFilter;
            }
            set
            {
                isReportRuntimeFilter = value;
            }
        }

        private UFIDA.U8.Report.SLElements.FilterArgs filterArg;
        public UFIDA.U8.Report.SLElements.FilterArgs FilterArg
        {
            get
            {
                return filterArg;
            }
            set
            {
                filterArg = value;
            }
        }

        U8PrintContainerForm printform;
        UFIDA.U8.Report.SLElements.Report2 _report;
        /// <summary>
        /// Static, so every provider instance shares one context, and each Initialize call replaces
        /// it.
        /// </summary>
        public static ReportContext _context;
        /// <summary>
        /// Written by Update. Print and PrintPreview send this field and _styleXml to the page, so
        /// they hold the output of the latest Update.
        /// </summary>
        private string _dataXml;
        private string _styleXml;
        SLServiceProxy.ClientService _clientService;
        #region IPrintProvider 成员

        public void Initialize(UFIDA.U8.Report.SLElements.Report2 report, UFIDA.U8.Report.SLElements.ReportContext context, SLServiceProxy.ClientService semirowscontainer, object owner_IWin32Window, bool bpreview)
        {
            _report = report;
            _context = context;
            printform = new U8PrintContainerForm();
            _clientService = semirowscontainer;
        }

        public void Update()
        {
            Update(true);
        }


        /// <summary>
        /// Maps each child's fieldname attribute to its caption attribute under the document's
        /// first node. The input must be well-formed XML; XDocument.Load throws otherwise,
        /// including for an empty string. Every child must be an element that carries both
        /// attributes, and a repeated fieldname makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, string> GetFilterKeyCaptionDictionary(string xmlFilters)
        {
            Dictionary<string, string> keyCaptionPair = new Dictionary<string, string>();
            StringReader read = new StringReader(xmlFilters);
            XDocument doc = XDocument.Load(read);
            XNode firstnode = doc.FirstNode;
            XElement element = firstnode as XElement;
            if (element != null)
            {

                foreach (XNode node in element.Nodes())
                {
                    keyCaptionPair.Add(((System.Xml.Linq.XElement)(object)node).Attribute("fieldname").Value, ((System.Xml.Linq.XElement)(object)node).Attribute("caption").Value);
                }
            }
            return keyCaptionPair;
        }


        /// <summary>
        /// bpreview is passed to PrepareData, so preview and real printing can get different task
        /// lists. The steps run in a fixed order: merge tasks, then add filter labels, then apply
        /// the designer page setting, then serialise.
        /// </summary>
        public void Update(bool bpreview)
        {
            U8PrintDataProvider prinproxy = new U8PrintDataProvider(_report, _clientService);
            U8PrintTasks printTask = (U8PrintTasks)prinproxy.PrepareData(bpreview);

            //1、combine data xml
            //2、combine style xml
            XDocument combineTaskDataXML = null;
            XDocument combineTaskStyleXML = null;
            ComposeXML composetxml = new ComposeXML(_report);
            // An empty task list gets one blank task, so the generators still run once and
            // ComposeXML always gets at least one data and one style document.
            if (printTask.Count == 0) printTask.Add(new U8PrintTask());
            foreach (U8PrintTask task in printTask)
            {
                //combine the data xml
                XMLDataGenerater xMLDataGenerater = new XMLDataGenerater();
                combineTaskDataXML = xMLDataGenerater.generatePrintDataXML(_report, task);
                composetxml.insertToDataXML(combineTaskDataXML);
                //combine the style xml
                XMLStyleGenerater xMLStyleGenerater = new XMLStyleGenerater();
                combineTaskStyleXML = xMLStyleGenerater.generatePrintStyleXML(_report, task);
                composetxml.insertToStyleXML(combineTaskStyleXML);

            }

            //end foreach
            XDocument totalTaskDataXML = composetxml.returnDataXML();
            XDocument totalTaskStyleXML = composetxml.returnStyleXML();

            // The filter labels are written into the merged documents in place, before the page
            // setting is synced.
            if (IsReportRuntimeFilter)
            {
                PrintWithRuntimeFilter(totalTaskDataXML, totalTaskStyleXML);
            }

            //report designer paper setting
            if (!string.IsNullOrEmpty(_report.PageSetting))
            {
                XDocument pagesettingStroeXML = getStoreXML(_report.PageSetting);
                updateStyle(totalTaskStyleXML, pagesettingStroeXML);
            }
            _dataXml = HelperFunction.convertXMLToString(totalTaskDataXML);
            _styleXml = HelperFunction.convertXMLToString(totalTaskStyleXML);
        }

        /// <summary>
        /// Turns the filter items into up to 16 text slots and splits them into two header rows of
        /// 8 labels each. It replaces the existing header fields with those labels, then moves the
        /// table body down by the height of the added rows.
        /// </summary>
        private void PrintWithRuntimeFilter(XDocument totalTaskDataXML, XDocument totalTaskStyleXML)
        {
            string[] sourceFilter = new string[16];
            // This is the word placed between the two values of a range. It is "to" only when the
            // UI culture is en-us.
            string sharp16 = "到";
            if (Thread.CurrentThread.CurrentUICulture.Name.ToLower() == "en-us")
            {
                sharp16 = "to";
            }

            int j;
            //生成过滤条件内容
            int i = 0;
            string topvalue = "";
            string endvalue = "";
            UFIDA.U8.Report.SLElements.FilterSrv filterService = this.FilterArg.FltSrv;
            string xmlFilters = (this.FilterArg.Args.Contains("filterxml")) ? this.FilterArg.Args["filterxml"].ToString() :"";
            Dictionary<string, string> keyCaptionPair = this.GetFilterKeyCaptionDictionary(xmlFilters);
            // An item with one value takes two slots, "caption:" and the value. A range item takes
            // four: caption, start, range word, end. For example, an item A = 1 and then a range B
            // from x to y fill slots 0-5 as "A:", "1", "B:", "x", "到", "y". Filling slot 15 ends
            // the loop, so any later items are dropped. keyCaptionPair[it.Key] throws if an item's
            // key is not in the filter XML.
            foreach (KeyValuePair<string, object> pair in filterService.Innerlist)
            {
                UFIDA.U8.Report.SLElements.FilterItem it = pair.Value as UFIDA.U8.Report.SLElements.FilterItem;
                topvalue = (it.Value1 == null) ? "" : it.Value1;
                // The NONENULL_RANGE marker is treated as an empty start value.
                topvalue = (topvalue == "NONENULL_RANGE") ? "" : topvalue;
                endvalue = it.Value2 == null ? "" : it.Value2;

                // A single-value item with an empty value adds nothing. A range item is shown if
                // either end is set, with the empty end left blank.
                if (!it.HasSecondValue)
                {
                    if (topvalue != "")
                    {
                        sourceFilter.SetValue(keyCaptionPair[it.Key] + ":", i);

                        i++; if (i > 15) break;
                        sourceFilter.SetValue(topvalue, i);

                        i++; if (i > 15) break;
                    }
                    continue;
                }
                else
                {
                    if (topvalue != "" || endvalue != "")
                    {
                        sourceFilter.SetValue(keyCaptionPair[it.Key] + ":", i);
                        i++; if (i > 15) break;
                        sourceFilter.SetValue(topvalue, i);
                        i++; if (i > 15) break;
                        sourceFilter.SetValue(sharp16, i);
                        i++; if (i > 15) break;
                        sourceFilter.SetValue(endvalue, i);
                        i++; if (i > 15) break;
                    }
                }

            }
            //最后生成的结果
            string[] destFilter1 = new string[8];
            string[] destFilter2 = new string[8];
            Object strTemp;
            // Slots 0-7 fill the first row and slots 8-15 the second. Unfilled slots are null and
            // become "". Both arrays are fixed at 8, so both rows always produce 8 labels, even if
            // every slot is empty.
            for (j = 0; j < 16; j++)
            {
                strTemp = sourceFilter.GetValue(j);
                if (j < 8)
                {
                    if (strTemp != null) destFilter1.SetValue(strTemp, j);
                    else destFilter1.SetValue("", j);
                }
                else
                {
                    if (strTemp != null) destFilter2.SetValue(strTemp, j - 8);
                    else destFilter2.SetValue("", j - 8);
                }
            }


            // 修改表体的起始坐标
            int RowRemain = 0;
            string sFirstLablePos = "";

            // The first 表体 element gives the body's position. 左顶点 is "x,y", and its y becomes the
            // top of the first label row.
            XElement elementStyle = totalTaskStyleXML.GetElementsByTagName("表体");
            sFirstLablePos = elementStyle.Attribute(XName.Get("左顶点")).Value;

            string[] sTemp = sFirstLablePos.Split(',');

            //最左边名字的起始列位置
            int LabelLeft = 10;
            //每个名字label的宽度
            int LabelWidth = 190;
            //最左边名字的起始行位置
            int LabelTop = Convert.ToInt32(sTemp[1]);
            //每个名字label的高度
            int LabelHeight = 51;


            //添加固定过滤条件显示
            XElement dataElement = totalTaskDataXML.GetElementsByTagName("表头");
            XElement styleElement = totalTaskStyleXML.GetElementsByTagName("表头");
            // The header is cut down to one field before the labels are added, so the new labels
            // take the place of the earlier header fields.
            this.RemoveFixFilter(styleElement, dataElement);
            if (destFilter1.Length > 0 && dataElement != null && styleElement != null)
            {
                //添加筛选条件信息到数据XML文件，添加筛选的样式到styleXML文件
                for (int n = 0; n < destFilter1.Length; n++)
                {
                    // A new GUID-based key links each data field (名字) to its style field (关键字), so
                    // the labels cannot clash with each other or with existing keys.
                    string fotId = string.Format("Label{0}", System.Guid.NewGuid());

                    // CreateWriter appends what is written as a child of the header element. Close
                    // completes that child, so each label is fully written before the next one
                    // starts.
                    var w = dataElement.CreateWriter();
                    w.WriteStartElement("字段");
                    w.WriteAttributeString("名字", fotId);
                    w.WriteValue(destFilter1[n]);
                    w.WriteEndElement();
                    w.Flush();
                    w.Close();

                    var ws = styleElement.CreateWriter();
                    ws.WriteStartElement("字段");
                    ws.WriteAttributeString("斜体", "否");
                    ws.WriteAttributeString("边框", "0");
                    ws.WriteAttributeString("字体大小", "9");
                    ws.WriteAttributeString("字体名", "宋体");
                    // Even positions are bold and odd positions are not. With two-slot items the
                    // captions land on even positions, so n=0 "A:" is bold and n=1 "1" is plain.
                    ws.WriteAttributeString("粗体", n % 2 > 0 ? "否" : "是");
                    ws.WriteAttributeString("关键字", fotId);

                    // Labels are 190 wide and start at x 10. For example, n=3 gives 10+190*3=580,
                    // and n=7 gives 1340.
                    int lx = LabelLeft + LabelWidth * n;
                    int ly = LabelTop;

                    ws.WriteAttributeString("左顶点", string.Format("{0},{1}", lx, ly));
                    ws.WriteAttributeString("宽", LabelWidth.ToString());
                    ws.WriteAttributeString("颜色", "#000000");
                    ws.WriteAttributeString("下划线", "否");
                    ws.WriteAttributeString("高", "51");
                    ws.WriteEndElement();
                    ws.Flush();
                    ws.Close();
                }

                // Each emitted row adds its 51-pixel height to the offset that is later added to
                // the body's top y.
                RowRemain += LabelHeight;
            }

            if (destFilter2.Length > 0)
            {
                //添加筛选条件信息到数据XML文件，添加筛选的样式到styleXML文件
                for (int n = 0; n < destFilter2.Length; n++)
                {
                    string fotId = string.Format("Label{0}", System.Guid.NewGuid());

                    var w = dataElement.CreateWriter();
                    w.WriteStartElement("字段");
                    w.WriteAttributeString("名字", fotId);
                    w.WriteValue(destFilter2[n]);
                    w.WriteEndElement();
                    w.Flush();
                    w.Close();

                    var ws = styleElement.CreateWriter();
                    ws.WriteStartElement("字段");
                    ws.WriteAttributeString("斜体", "否");
                    ws.WriteAttributeString("边框", "0");
                    ws.WriteAttributeString("字体大小", "9");
                    ws.WriteAttributeString("字体名", "宋体");
                    ws.WriteAttributeString("粗体", n % 2 > 0 ? "否" : "是");
                    ws.WriteAttributeString("关键字", fotId);

                    int lx = LabelLeft + LabelWidth * n;
                    // The second row sits one label height (51) below the first.
                    int ly = LabelTop + LabelHeight; //第二行

                    ws.WriteAttributeString("左顶点", string.Format("{0},{1}", lx, ly));
                    ws.WriteAttributeString("宽", LabelWidth.ToString());
                    ws.WriteAttributeString("颜色", "#000000");
                    ws.WriteAttributeString("下划线", "否");
                    ws.WriteAttributeString("高", "51");

                    ws.WriteEndElement();
                    ws.Flush();
                    ws.Close();
                }
                // After both rows RowRemain is 102. A body at "20,300" is then moved to "20,402",
                // so the labels do not overlap it.
                RowRemain += LabelHeight;
            }

            //修改表体起点
            elementStyle.SetAttributeValue(XName.Get("左顶点"), string.Format("{0},{1}"
             , sTemp[0], Convert.ToInt32(sTemp[1]) + RowRemain));



        }

        //去掉固定过滤条件
        private void RemoveFixFilter(XElement xmlStyle, XElement xmlData)
        {
            // Despite its name, miniX holds the smallest y found in a 左顶点 value. The first field
            // with that y wins a tie, and the header must contain at least one field.
            int miniX = int.MaxValue;
            string filterKey = "";
            XElement fistElmStly = null;
            //在styleXML寻找最小左顶点的Y
            foreach (XElement n in xmlStyle.Elements(XName.Get("字段")))
            {
                if (int.Parse(n.Attribute(XName.Get("左顶点")).Value.Split(',')[1]) < miniX)
                {
                    miniX = int.Parse(n.Attribute(XName.Get("左顶点")).Value.Split(',')[1]);
                    fistElmStly = n;
                }
            }
            //提取style的 关键字
            filterKey = fistElmStly.Attribute(XName.Get("关键字")).Value;
            //取出最小左顶点的关键字，在dataXML的表头中去掉其他的
            xmlStyle.RemoveAll();
            xmlStyle.Add(fistElmStly);

            //取出与关键字匹配的data元素
            XElement lastElmData = null;
            // The last data field whose 名字 matches the kept key is kept. If none matches,
            // lastElmData stays null and Add(null) adds nothing.
            foreach (XElement node in xmlData.Elements(XName.Get("字段")))
            {
                if (node.Attribute(XName.Get("名字")).Value == filterKey)
                {
                    lastElmData = node;
                }

            }
            xmlData.RemoveAll();
            xmlData.Add(lastElmData);
        }

        /// <summary>
        /// Returns null rather than throwing when the stored text is not valid XML.
        /// </summary>
        private XDocument getStoreXML(string dbXML)
        {
            XDocument xDoc;
            try
            {
                xDoc = XDocument.Parse(dbXML);
            }
            catch
            {
                return null;
            }
            return xDoc;
        }

        /// <summary>
        /// The merged style is passed first and the stored designer setting second. A null or empty
        /// stored document leaves the merged style unchanged.
        /// </summary>
        private void updateStyle(XDocument newXml, XDocument oldXml)
        {
            if (oldXml == null || string.IsNullOrEmpty(oldXml.ToString()))
            {
                return;
            }
            HelperFunction.SyncXML(newXml, oldXml);
        }


        /// <summary>
        /// Any exception from Update or from queueing the call is caught and discarded, so a failed
        /// preview shows nothing and does not stop the caller.
        /// </summary>
        public void PrintPreview()
        {
            try
            {

                Update(true);
                // The call runs later on the browser window's dispatcher, with the style string
                // first and the data string second.
                HtmlPage.Window.Dispatcher.BeginInvoke(delegate()
              {
                  HtmlPage.Window.Invoke("preview", new object[] { _styleXml, _dataXml });
              });
            }
            catch
            {
            }
        }


        public void Print()
        {
            // Unlike PrintPreview, Print catches no exceptions, so failures in Update reach the
            // caller.
            Update(false);
            HtmlPage.Window.Dispatcher.BeginInvoke(delegate()
             {
                 HtmlPage.Window.Invoke("print", new object[] { _styleXml, _dataXml });
             });
        }





        #endregion


        #region IPrintProvider 成员


        public event EventHandler PageSetupEvent;//EventHandler
        public event EventHandler PrintOnviewEvent;//EventHandler

        #endregion
    }
}
