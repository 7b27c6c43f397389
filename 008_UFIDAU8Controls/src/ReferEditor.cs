/*
 * Lets a text editor take its value from a refer lookup. Both the Editing and the InputData events
 * build a ReferClient from this editor's dependency properties and show it. On close, ReferClosed
 * copies the first returned row into Text and Value. It then fills the stored event args and
 * raises OnEdited with them. The result is therefore reported on the args of whichever event last
 * opened a refer. Field names for reading the row come from the editor's own properties first,
 * then from the refer's settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using UFIDA.U8.UAP.Runtime.Refer;
using UFIDA.U8.UAP.Runtime.Common;
using UFIDA.U8.Silverlight.DataSet;
using SelsaRo.U8.Framework.Login.UI;

namespace UFIDA.U8.Controls
{
    public class ReferEditor : TextEditor
    {
        /// <summary>
        /// Holds the args of the latest Editing or InputData event; ReferClosed writes the chosen
        /// Text and Value into them before raising OnEdited.
        /// </summary>
        TextValueEditEventArgs editArgs;
        /// <summary>
        /// Only the Editing path checks and sets this flag; InputData opens a refer whether or not
        /// one is already open.
        /// </summary>
        private static bool isReferOpened = false;

        /// <summary>
        /// These properties register with null metadata, so they default to null; RefType alone has
        /// a default, RefTypes.Ref.
        /// </summary>
        public static readonly DependencyProperty LoginObjectProperty = DependencyProperty.Register("LoginObject", typeof(object), typeof(ReferEditor), null);
        public static readonly DependencyProperty ReferenceIDProperty = DependencyProperty.Register("ReferenceID", typeof(string), typeof(ReferEditor), null);
        public static readonly DependencyProperty ValueFieldProperty = DependencyProperty.Register("ValueField", typeof(string), typeof(ReferEditor), null);
        public static readonly DependencyProperty TextFieldProperty = DependencyProperty.Register("TextField", typeof(string), typeof(ReferEditor), null);
        public static readonly DependencyProperty RefTypeProperty = DependencyProperty.Register("RefType", typeof(RefTypes), typeof(ReferEditor), new PropertyMetadata(RefTypes.Ref));
        public static readonly DependencyProperty RefMetaXmlProperty = DependencyProperty.Register("RefMetaXml", typeof(string), typeof(ReferEditor), null);
        public static readonly DependencyProperty RefParameterProperty = DependencyProperty.Register("RefParameter", typeof(string), typeof(ReferEditor), null);

        public ReferEditor()
            : base()
        {
            // Both events lead to a refer being shown, in different modes: InputData uses FillText
            // and Editing uses Normal.
            Editing += new TextValueEditEventHandler(RefereEditor_Editing);
            InputData += new TextValueEditEventHandler(ReferEditor_InputData);
        }

        /// <summary>
        /// Builds a client from the current property values, so changes to those properties apply
        /// to the next refer opened.
        /// </summary>
        private ReferClient CreateReferClient()
        {
            ReferClient refClient = new ReferClient();
            refClient.RefType = this.RefType;
            // MetaXml refers take RefMetaXml as given, and this method sets no RefID for them.
            if (refClient.RefType == RefTypes.MetaXml)
            {
                refClient.MetaXML = this.RefMetaXml;
            }
            else
            {
                // Compared in lower case, so a ReferenceID of "UserDefine_AA" matches the first
                // name.
                String strRefID = this.ReferenceID.ToLower();
                if (strRefID == "userdefine_aa" || strRefID == "userdeffreeref_aa" || strRefID == "aa_invfreecontrapose_aa")
                {
                    // With ReferenceID "userdefine_aa" and RefParameter "X", RefID becomes "X" and
                    // IsUserDefArch is set. With a blank or all-space RefParameter, RefID stays
                    // "userdefine_aa".
                    if (RefParameter != null && RefParameter.Trim() != "")
                    {
                        refClient.RefID = this.RefParameter;
                        refClient.IsUserDefArch = true;
                    }
                    else
                    {
                        refClient.RefID = this.ReferenceID;
                    }
                }
                else
                {
                    refClient.RefID = this.ReferenceID;
                }
                // Every non-MetaXml client gets this same fixed MetaXML, whatever its ReferenceID.
                refClient.MetaXML = "<Ref> <RefSet iFilterStyle=\"4\"/></Ref>";
            }
            return refClient;
        }

        void ReferEditor_InputData(object sender, TextValueEditEventArgs e)
        {
            try
            {
                this.editArgs = e;
                ReferClient refClient = this.CreateReferClient();
                string msg = "";
                // FillText mode hands the text just entered to the refer as its fill text.
                refClient.Mode = RefModes.FillText;
                refClient.FillText = e.NewData.Text;
                refClient.ReferColosed += new ReferClosedHandler(ReferClosed);
                // When ShowRef returns false, the user is shown whatever message it wrote into
                // msg.
                if (!refClient.ShowRef(this.LoginObject as clsLogin,ref msg))
                {
                    MessageDialog.Notify(msg);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown to the user as full exception text and are not rethrown.
                MessageDialog.Notify(ex.ToString());
            }
        }

        void RefereEditor_Editing(object sender, TextValueEditEventArgs e)        {
            // The flag is static, so it is shared by every ReferEditor; it is set while a refer is
            // open and ReferClosed clears it.
            if (isReferOpened)
            {
                return;
            }
            else
            {
                try
                {
                    this.editArgs = e;
                    string msg = "";
                    ReferClient refClient = this.CreateReferClient();
                    refClient.Mode = RefModes.Normal;
                    // Value is preferred over Text, so a chosen code such as "001" seeds the refer
                    // rather than a display text such as "001 - Cash".
                    if (base.Value != null)
                    {
                        refClient.FillText = (string)base.Value;
                    }
                    else
                    {
                        refClient.FillText = base.Text;
                    }

                    refClient.ReferColosed += new ReferClosedHandler(ReferClosed);
                    // Set before ShowRef, which may close the refer (and clear the flag) before it returns.
                    isReferOpened = true;
                    if (!refClient.ShowRef(this.LoginObject as clsLogin,ref msg))
                    {
                        // The refer did not open, so the flag is cleared here; otherwise later
                        // Editing events would return early.
                        isReferOpened = false;
                        MessageDialog.Notify(msg);
                    }
                }
                catch (Exception ex)
                {
                    isReferOpened = false;
                    MessageDialog.Notify(ex.ToString());
                }
            }
        }

        internal void ReferClosed(ReferCloseEventArgs args)
        {
            // Cleared before the cancel check, so a cancelled refer still lets further edits open
            // a new one.
            isReferOpened = false;
            ReferSettings refer = args.ReferSettings as ReferSettings;
            if (args.Cancel)
            {
                // A cancel returns without raising OnEdited and leaves Text and Value as they
                // were.
                return;
            }

            // An empty or missing result table skips the assignments, but OnEdited is still raised
            // with the current Text and Value.
            if (refer.RetGridTable != null && refer.RetGridTable.Rows.Count > 0)
            {
                string valueField = GetValueField(refer);
                string textField = GetTextField(refer);
                // Only the first returned row is used.
                string inputValue = refer.RetGridTable.Rows[0][valueField];
                string displayValue = refer.RetGridTable.Rows[0][textField];
                // In every branch Value gets the value-field content; only the shown Text differs
                // by RetStyle.
                if (refer.RetStyle == RetStyles.DoNotDisplay)
                {
                    base.Text = inputValue;
                    base.Value = inputValue;
                }
                else if (refer.RetStyle == RetStyles.CodeType)
                {
                    // With value "001" and display "Cash", Text becomes "001 - Cash".
                    base.Text = String.Format("{0} - {1}", inputValue, displayValue);
                    base.Value = inputValue;
                }
                else if (refer.RetStyle == RetStyles.NameType)
                {
                    base.Text = displayValue;
                    base.Value = inputValue;
                }
                else
                {
                    // Any other RetStyle shows the display text, the same as NameType.
                    base.Text = displayValue;
                    base.Value = inputValue;
                }
            }

            // Copies the final state into the stored args so OnEdited handlers see the selected
            // Text and Value.
            this.editArgs.NewData.Text = base.Text;
            this.editArgs.NewData.Value = base.Value;

            base.OnEdited(this.editArgs);
        }

        /// <summary>
        /// Chooses the column for display text in this order: the editor's TextField, then ShowFld,
        /// then GridNameField, then the editor's ValueField. If all are empty it returns null.
        /// </summary>
        private string GetTextField(ReferSettings refer)
        {
            if (!String.IsNullOrEmpty(this.TextField))
            {
                return this.TextField;
            }
            else if (!String.IsNullOrEmpty(refer.ShowFld))
            {
                return refer.ShowFld;
            }
            else if (!String.IsNullOrEmpty(refer.GridNameField))
            {
                return refer.GridNameField;
            }
            else if (!String.IsNullOrEmpty(this.ValueField))
            {
                return this.ValueField;
            }
            return null;
        }

        /// <summary>
        /// Chooses the column for the stored value in this order: the editor's ValueField, then
        /// RetFld, then GridPrimaryKeyField. Unlike GetTextField, it has no fallback to TextField.
        /// </summary>
        private string GetValueField(ReferSettings refer)
        {
            if (!String.IsNullOrEmpty(this.ValueField))
            {
                return this.ValueField;
            }
            else if (!String.IsNullOrEmpty(refer.RetFld))
            {
                return refer.RetFld;
            }    
            else if (!String.IsNullOrEmpty(refer.GridPrimaryKeyField))
            {
                return refer.GridPrimaryKeyField;
            }
            return null;
        }

        /// <summary>
        /// The handlers pass this to ShowRef through an "as clsLogin" cast, so an object of any
        /// other type is passed as null.
        /// </summary>
        public object LoginObject
        {
            get { return this.GetValue(LoginObjectProperty); }
            set { this.SetValue(LoginObjectProperty, value); }
        }

        public string ReferenceID
        {
            get { return (string)this.GetValue(ReferenceIDProperty); }
            set { this.SetValue(ReferenceIDProperty, value); }
        }

        public string ValueField
        {
            get { return (string)this.GetValue(ValueFieldProperty); }
            set { this.SetValue(ValueFieldProperty, value); }
        }

        public string TextField
        {
            get { return (string)this.GetValue(TextFieldProperty); }
            set { this.SetValue(TextFieldProperty, value); }
        }

        public RefTypes RefType
        {
            get { return (RefTypes)this.GetValue(RefTypeProperty); }
            set { this.SetValue(RefTypeProperty, value); }
        }

        public String RefMetaXml
        {
            get { return (String)this.GetValue(RefMetaXmlProperty); }
            set { this.SetValue(RefMetaXmlProperty, value); }
        }

        public String RefParameter
        {
            get { return (String)this.GetValue(RefParameterProperty); }
            set { this.SetValue(RefParameterProperty, value); }
        }
    }
}
