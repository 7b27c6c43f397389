using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace UFIDA.U8.Silverlight.DataSet
{
    /// <summary>
    /// A set of tables whose values are held as text, filled from the XML that a Microsoft
    /// DataSet writes with or without inline schema (not a diffgram, which loads no tables).
    /// </summary>
    public class DataSet
    {
        private readonly DataTableCollection _tables = new DataTableCollection();

        public DataTableCollection Tables
        {
            get { return _tables; }
        }

        /// <summary>
        /// Replaces the tables by those of the given XML. Null or blank text leaves no tables.
        /// Each value keeps the text form the XML uses for it; a missing or null value is null.
        /// </summary>
        public void FromMSDataSet(string xml)
        {
            _tables.Clear();
            if (string.IsNullOrWhiteSpace(xml))
            {
                return;
            }
            System.Data.DataSet ms = new System.Data.DataSet();
            ms.Locale = CultureInfo.InvariantCulture;
            using (StringReader reader = new StringReader(xml))
            {
                ms.ReadXml(reader, System.Data.XmlReadMode.Auto);
            }
            foreach (System.Data.DataTable msTable in ms.Tables)
            {
                DataTable table = new DataTable(msTable.TableName);
                foreach (System.Data.DataColumn msColumn in msTable.Columns)
                {
                    DataColumn column = new DataColumn(msColumn.ColumnName, msColumn.DataType);
                    column.Caption = msColumn.Caption;
                    if (msColumn.DefaultValue != null && msColumn.DefaultValue != DBNull.Value)
                    {
                        column.DefaultValue = ToText(msColumn.DefaultValue);
                    }
                    table.Columns.Add(column);
                }
                foreach (System.Data.DataRow msRow in msTable.Rows)
                {
                    DataRow row = table.NewRow();
                    for (int i = 0; i < msTable.Columns.Count; i++)
                    {
                        row[i] = ToText(msRow[i]);
                    }
                    table.Rows.Add(row);
                }
                _tables.Add(table);
            }
        }

        // The XML text form of a value, as the DataSet writes it.
        private static string ToText(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            if (value is DateTime)
            {
                return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
            }
            if (value is bool)
            {
                return XmlConvert.ToString((bool)value);
            }
            if (value is byte[])
            {
                return Convert.ToBase64String((byte[])value);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
