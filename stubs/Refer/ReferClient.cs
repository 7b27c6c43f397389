// Stand-in for the lookup (refer) service's client (UFIDA.U8.UAP.Runtime.Refer), whose dialog lists an
// archive from the refer server. Here the host gives each archive as a table (Register); ShowRef picks
// the row the typed text names, by code (RetFld) or name (ShowFld), exactly or else by prefix, and with
// no text the first row, as a user choosing in the dialog would; it then raises ReferColosed with that
// row, or cancelled when no row matches.
using System;
using System.Collections.Generic;
using SelsaRo.U8.Framework.Login.UI;
using UFIDA.U8.Silverlight.DataSet;

namespace UFIDA.U8.UAP.Runtime.Refer
{
    public enum RefTypes
    {
        Ref,
        MetaXml
    }

    public enum RefModes
    {
        Normal,
        FillText
    }

    public enum RetStyles
    {
        DoNotDisplay,
        CodeType,
        NameType
    }

    public delegate void ReferClosedHandler(ReferCloseEventArgs args);

    public class ReferCloseEventArgs
    {
        public object ReferSettings { get; set; }

        public bool Cancel { get; set; }
    }

    /// <summary>
    /// An archive's rows and its fields: the code returned (RetFld, else GridPrimaryKeyField) and the
    /// name shown (ShowFld, else GridNameField).
    /// </summary>
    public class ReferSettings
    {
        public DataTable RetGridTable { get; set; }

        public RetStyles RetStyle { get; set; }

        public string ShowFld { get; set; }

        public string GridNameField { get; set; }

        public string RetFld { get; set; }

        public string GridPrimaryKeyField { get; set; }
    }

    public class ReferClient
    {
        private static readonly Dictionary<string, ReferSettings> Archives =
            new Dictionary<string, ReferSettings>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Gives the archive answered for a refer ID (or, for RefTypes.MetaXml, for its meta XML).
        /// </summary>
        public static void Register(string refId, ReferSettings archive)
        {
            Archives[refId] = archive;
        }

        public RefTypes RefType { get; set; }

        public string MetaXML { get; set; }

        public string RefID { get; set; }

        public bool IsUserDefArch { get; set; }

        public RefModes Mode { get; set; }

        public string FillText { get; set; }

        public event ReferClosedHandler ReferColosed;

        public bool ShowRef(clsLogin login, ref string msg)
        {
            if (login == null)
            {
                msg = "No login: the refer needs a signed-in user.";
                return false;
            }

            var key = RefType == RefTypes.MetaXml ? MetaXML : RefID;
            ReferSettings archive;
            if (key == null || !Archives.TryGetValue(key, out archive))
            {
                msg = "The refer " + key + " is not available.";
                return false;
            }

            var row = Pick(archive, FillText);
            var result = new ReferSettings
                         {
                             RetStyle = archive.RetStyle,
                             ShowFld = archive.ShowFld,
                             GridNameField = archive.GridNameField,
                             RetFld = archive.RetFld,
                             GridPrimaryKeyField = archive.GridPrimaryKeyField,
                             RetGridTable = new DataTable(archive.RetGridTable.TableName)
                         };
            foreach (DataColumn column in archive.RetGridTable.Columns)
                result.RetGridTable.Columns.Add(new DataColumn(column.ColumnName, column.DataType));
            if (row != null)
            {
                var copy = result.RetGridTable.NewRow();
                for (var i = 0; i < archive.RetGridTable.Columns.Count; i++)
                    copy[i] = row[i];
                result.RetGridTable.Rows.Add(copy);
            }

            if (ReferColosed != null)
                ReferColosed(new ReferCloseEventArgs { ReferSettings = result, Cancel = row == null });
            return true;
        }

        private static DataRow Pick(ReferSettings archive, string text)
        {
            var rows = archive.RetGridTable.Rows;
            if (string.IsNullOrEmpty(text))
                return rows.Count > 0 ? rows[0] : null;

            var fields = new List<string>();
            foreach (var field in new[] { archive.RetFld, archive.GridPrimaryKeyField, archive.ShowFld, archive.GridNameField })
                if (!string.IsNullOrEmpty(field) && archive.RetGridTable.Columns.IndexOf(field) >= 0)
                    fields.Add(field);

            foreach (var prefix in new[] { false, true })
                foreach (DataRow row in rows)
                    foreach (var field in fields)
                    {
                        var value = row[field] ?? string.Empty;
                        if (prefix ? value.StartsWith(text, StringComparison.CurrentCultureIgnoreCase)
                                   : string.Equals(value, text, StringComparison.CurrentCultureIgnoreCase))
                            return row;
                    }
            return null;
        }
    }
}
