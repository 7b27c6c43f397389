/*
 * Turns the business model's XML metadata into a list of view states that say how fields, table
 * functions and toolbar buttons look and behave in each voucher state. The constructor stores the
 * BizModelParameter and at once runs ReBuildModelStates, which parses BizModelMeta and builds one
 * ViewState per child of the voucher's state element. Each table in a state yields an item group
 * and a function group, and the whole state yields one ToolbarButtons group.
 */
using System.Collections.Generic;

using UFIDA.U8.ViewModel.States;
using System.Xml.Linq;
using UFIDA.U8.UAP.Runtime.BizModel;
using System.Windows;
using UFIDA.U8.UAP.Runtime.Common;

namespace UFIDA.U8.UAP.Runtime.UIModel
{
    public class UIModelStateBase
    {
        private BizModelParameter _modelParameter = null;
        private IList<ViewState> _uiModelStates = new List<ViewState>();
        /// <summary>
        /// Returns the live list itself, so changes made by callers show up in every later read.
        /// </summary>
        public IList<ViewState> UIModelStates
        {
            get
            {
                return _uiModelStates;
            }
        }

        public UIModelStateBase(BizModelParameter modelParameter)
        {
            _modelParameter = modelParameter;
            // An override runs here before any derived constructor body, so it can rely only on
            // _modelParameter being set.
            ReBuildModelStates();
        }

        /// <summary>
        /// The list is not cleared first, so each call appends another full set of ViewStates after
        /// any already built.
        /// </summary>
        protected virtual void ReBuildModelStates()
        {
            // Malformed XML makes Parse throw; a missing voucher or state element makes the
            // chained Element calls return null and the next member access throw
            // NullReferenceException.
            XDocument doc = XDocument.Parse(_modelParameter.BizModelMeta);

            XElement voucherM = doc.Root.Element("voucher");

            XElement statesM = voucherM.Element("state");

            IEnumerable<XElement> stateDefinesM = statesM.Elements();

            ViewState vs_m = null;
            IEnumerable<XElement> tablesM = null;
            ViewStateGroup tableStates = null;
            IEnumerable<XElement> itemsM = null;
            ViewStateItem item = null;
            string itemKeyM = null, controlM;
            ViewStateGroup funcStates = null;
            IEnumerable<XElement> functionsM = null;
            ViewStateItem btn = null;
            string btnKeyM = null, btnControlM;
            ViewStateGroup btnStates = null;
            IEnumerable<XElement> btnsM = null;

            foreach (XElement item_stateDefM in stateDefinesM)
            {
                // The element's local name becomes the state name, for example a child named edit
                // gives ViewState "edit".
                vs_m = new ViewState(item_stateDefM.Name.LocalName);
                // Descendants matches table elements at any depth under the state element, while
                // items and functions below are read only as direct children of the table.
                tablesM = item_stateDefM.Descendants("table");

                foreach (XElement table_m in tablesM)
                {
                    tableStates = new ViewStateGroup(PublicFunction.GetNodeAttribValueToString(table_m, "id"));//表体表头表状态分组
                    itemsM = table_m.Elements("item");

                    foreach (XElement eitem_m in itemsM)
                    {
                        // When the control value matches no case, item stays null and is left out.
                        item = null;
                        itemKeyM = PublicFunction.GetNodeAttribValueToString(eitem_m, "id");
                        controlM = PublicFunction.GetNodeAttribValueToString(eitem_m, "control");
                        //跟进控件值生成对应的状态
                        switch (controlM)
                        {
                            case "enabled":
                                // Enabled is not set here, so it keeps whatever default
                                // ViewStateItem gives it.
                                item = new ViewStateItem(itemKeyM) { Visible = Visibility.Visible, ReadOnly = false };
                                break;
                            case "readonly":
                                item = new ViewStateItem(itemKeyM) { Visible = Visibility.Visible, ReadOnly = true };
                                break;
                            case "disable":
                                // Items accept "disable", while functions and toolbar buttons
                                // below accept "disabled".
                                item = new ViewStateItem(itemKeyM) { Visible = Visibility.Visible, ReadOnly = true, Enabled = false };
                                break;
                        }

                        if (item != null)
                            tableStates.Add(item);
                    }
                    // The group is added even when no item matched, so every table always
                    // contributes a group, possibly empty.
                    vs_m.Add(tableStates);//表头或表体表状态分组，加入

                    // The suffix keeps the function group's name apart from the item group, for
                    // example table id "head" gives "head_function".
                    funcStates = new ViewStateGroup(PublicFunction.GetNodeAttribValueToString(table_m, "id") + "_function");//表体表头表菜单分组
                    functionsM = table_m.Elements("function");

                    foreach (XElement eitem_m in functionsM)
                    {
                        // Resetting to null matters because btn is reused across loops; without it
                        // an unmatched control value would add the previous button again.
                        btn = null;
                        btnKeyM = PublicFunction.GetNodeAttribValueToString(eitem_m, "key");
                        btnControlM = PublicFunction.GetNodeAttribValueToString(eitem_m, "control");
                        //跟进控件值生成对应的状态
                        switch (btnControlM)
                        {
                            case "enabled":
                                btn = new ViewStateItem(btnKeyM) { Visible = Visibility.Visible, Enabled = true };
                                break;
                            case "hidden":
                                // Only Visible is set for hidden buttons; Enabled keeps the
                                // ViewStateItem default.
                                btn = new ViewStateItem(btnKeyM) { Visible = Visibility.Collapsed };
                                break;
                            case "disabled":
                                btn = new ViewStateItem(btnKeyM) { Visible = Visibility.Visible, Enabled = false };
                                break;
                        }
                        if (btn != null)
                            funcStates.Add(btn);
                    }
                    vs_m.Add(funcStates);//表头或表体表状态分组，加入
                }

                // 工具栏状态
                btnsM = item_stateDefM.Descendants("btn");
                btnStates = new ViewStateGroup("ToolbarButtons");//表体表头表工具栏按钮分组

                foreach (XElement eitem_m in btnsM)
                {
                    btn = null;
                    btnKeyM = PublicFunction.GetNodeAttribValueToString(eitem_m, "key");
                    btnControlM = PublicFunction.GetNodeAttribValueToString(eitem_m, "control");
                    //跟进控件值生成对应的状态
                    switch (btnControlM)
                    {
                        case "enabled":
                            btn = new ViewStateItem(btnKeyM) { Visible = Visibility.Visible, Enabled = true };
                            break;
                        case "hidden":
                            btn = new ViewStateItem(btnKeyM) { Visible = Visibility.Collapsed };
                            break;
                        case "disabled":
                            btn = new ViewStateItem(btnKeyM) { Visible = Visibility.Visible, Enabled = false };
                            break;
                    }
                    if (btn != null)
                        btnStates.Add(btn);
                }
                // The toolbar group is always added last, after the item and function groups of
                // every table.
                vs_m.Add(btnStates);//表头或表体表状态分组，加入

                _uiModelStates.Add(vs_m);
            }
        }
    }
}
