/*
 * Builds a column's metadata from an XML element by reflection. The parameterless constructor sets
 * defaults first, and each attribute that matches a writable property is converted to that
 * property's type and overwrites its default. Attributes with no matching property are skipped.
 * Each formula child becomes one BizEntityFormula under Scripts. BizEntityColumnCollection keeps
 * the columns in the order they were added, next to a name map that ignores case, and both index
 * and name lookups read from it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Runtime.BizModel
{
    /// <summary>
    /// 实体列：an entity column's metadata, read from a meta &lt;column&gt; element whose attributes are
    /// named after the properties (any case), e.g.
    /// &lt;column columnname="iQuantity" columntitle="数量" voucheritemtype="Decimal" numpoint="2" zeroallowable="0"/&gt;.
    /// Flags take "1"/"0" or "true"/"false". Each &lt;formula&gt; child holds &lt;item value="..."/&gt; entries.
    /// </summary>
    public class BizEntityColumn
    {
        /// <summary>
        /// These defaults (nullable, zero allowed, shown in the column selector, Text type) hold
        /// for any attribute the meta omits, because the XML constructor chains to this one before
        /// it reads any attribute.
        /// </summary>
        public BizEntityColumn()
        {
            NullAllowable = true;
            ZeroAllowable = true;
            DisplayInColumnSelector = true;
            VoucherItemType = BizEntityColumnType.Text;
            Scripts = new BizEntityColumnScripts();
        }

        public BizEntityColumn(XElement columnMeta)
            : this()
        {
            foreach (XAttribute attribute in columnMeta.Attributes())
            {
                PropertyInfo property = typeof(BizEntityColumn).GetProperty(attribute.Name.LocalName,
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                // Unknown attribute names give a null property and are ignored. If a value can't
                // be converted, Convert throws and the constructor fails before the formulas are
                // read.
                if (property != null && property.CanWrite)
                    property.SetValue(this, Convert(attribute.Value, property.PropertyType), null);
            }
            // Only direct formula children are read, in document order. An item without a value
            // attribute adds an entry whose Value is null, because the explicit string cast of a
            // missing attribute gives null.
            foreach (XElement formula in columnMeta.Elements("formula"))
            {
                BizEntityFormula script = new BizEntityFormula { FType = FormulaType.Formula };
                foreach (XElement item in formula.Elements("item"))
                    script.FomulaList.Add(new BizEntityFormulaItem { Value = (string)item.Attribute("value") });
                Scripts.Formulas.Add(script);
            }
        }

        /// <summary>
        /// Turns attribute text into the property's type. For example, numpoint="2" on the int?
        /// NumPoint unwraps to int and ChangeType gives 2, and zeroallowable="0" on a bool gives
        /// false. Empty text gives null only for nullable types; on a plain int it reaches
        /// ChangeType and throws.
        /// </summary>
        private static object Convert(string text, Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                if (string.IsNullOrEmpty(text))
                    return null;
                type = underlying;
            }
            if (type == typeof(string))
                return text;
            // Only "1" or "true" in any case give true. Any other text, including "0", "yes" and
            // the empty string, gives false.
            if (type == typeof(bool))
                return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
            // Case is ignored, so voucheritemtype="decimal" gives BizEntityColumnType.Decimal;
            // unknown names make Enum.Parse throw.
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            // The invariant culture makes maxvalue="1.5" parse as 1.5 whatever the machine's
            // locale.
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        public string ColumnName { get; set; }
        public string ColumnTitle { get; set; }
        public BizEntityColumnType VoucherItemType { get; set; }
        public int IMFlag { get; set; }

        public bool NullAllowable { get; set; }
        public bool ReadOnly { get; set; }
        public bool ZeroAllowable { get; set; }
        public bool DisplayInColumnSelector { get; set; }
        public bool NeedSum { get; set; }
        public bool MultiLine { get; set; }
        public string BadString { get; set; }
        public int? MaxLength { get; set; }

        public bool UseDefaultValue { get; set; }
        public string DefaultValue { get; set; }

        /// <summary>Display format of numbers (editor).</summary>
        public string FormatData { get; set; }
        /// <summary>.NET format the grid shows numbers with.</summary>
        public string FormatString { get; set; }
        /// <summary>
        /// Stays null when the attribute is absent or empty, unlike the int properties, which stay
        /// 0 when absent.
        /// </summary>
        public int? NumPoint { get; set; }
        public decimal? MaxValue { get; set; }
        public decimal? MinValue { get; set; }

        public string EnumType { get; set; }
        public string EnumTypeString { get; set; }
        public int EnumMode { get; set; }
        public bool EmptyEnumItem { get; set; }

        /// <summary>Refer (lookup) object id of a ReferField column.</summary>
        public string RefObject { get; set; }
        public string RefDisplayField { get; set; }
        /// <summary>Column of the entity that holds the refer's shown text.</summary>
        public string RefRuntimeDisplayField { get; set; }
        public string ReferReturnField { get; set; }
        /// <summary>For a ReferExtend column: the ReferField column it extends.</summary>
        public string ReferItem { get; set; }
        public bool IsReferDisplayField { get; set; }
        public bool AutoCheck { get; set; }
        public bool CheckAuth { get; set; }

        public BizEntityColumnScripts Scripts { get; private set; }
    }

    public class BizEntityColumnScripts
    {
        public BizEntityColumnScripts()
        {
            Formulas = new List<BizEntityFormula>();
        }

        /// <summary>
        /// The list is created once by the constructor and can't be replaced; callers only change
        /// its contents.
        /// </summary>
        public List<BizEntityFormula> Formulas { get; private set; }
    }

    public class BizEntityFormula
    {
        public BizEntityFormula()
        {
            FomulaList = new List<BizEntityFormulaItem>();
        }

        public FormulaType FType { get; set; }

        /// <summary>
        /// FomulaList is filled by BizEntityColumn's XML constructor, one entry per item element of
        /// a formula.
        /// </summary>
        public List<BizEntityFormulaItem> FomulaList { get; private set; }
    }

    public class BizEntityFormulaItem
    {
        /// <summary>e.g. "[Inventory].[cInvName]": the refer field the formula fills from.</summary>
        public string Value { get; set; }
    }

    public enum FormulaType
    {
        Formula
    }

    /// <summary>
    /// The columns of an entity in meta order, also found by name (any case); an unknown name
    /// gives null.
    /// </summary>
    public class BizEntityColumnCollection
    {
        /// <summary>
        /// _list keeps every added column in order, duplicates included. _byName keeps one column
        /// per name, ignoring case.
        /// </summary>
        private readonly List<BizEntityColumn> _list = new List<BizEntityColumn>();
        private readonly Dictionary<string, BizEntityColumn> _byName = new Dictionary<string, BizEntityColumn>(StringComparer.OrdinalIgnoreCase);

        internal void Add(BizEntityColumn column)
        {
            _list.Add(column);
            // When a name repeats (any case), both columns stay in the list but name lookup
            // returns the later one. A null ColumnName makes the dictionary throw after the column
            // is already in the list.
            _byName[column.ColumnName] = column;
        }

        public BizEntityColumn this[string columnName]
        {
            get
            {
                BizEntityColumn column;
                // The null check is needed because Dictionary throws on a null key; a missing name
                // gives null instead of throwing.
                return columnName != null && _byName.TryGetValue(columnName, out column) ? column : null;
            }
        }

        public BizEntityColumn this[int index]
        {
            // Uses the position in Add order; an index outside 0..Count-1 throws from the list.
            get { return _list[index]; }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public IEnumerable<BizEntityColumn> Values
        {
            get { return _list; }
        }
    }

    public enum BizEntityColumnType
    {
        Invalid,
        Text,
        ReferField,
        ReferExtend,
        PicField,
        Decimal,
        MaterialFixDecimal,
        MaterialFixPrice,
        FixDecimal,
        FixPrice,
        Int,
        Float,
        Enum,
        SmartDate,
        DateTime,
        DetailDisableItem,
        DetailCheckItem,
        DetailCheckItemType,
        StartTime,
        EndTime,
        DetailCheckTime,
        RowCount,
        AutoCreate,
        CheckAddLine,
        ReferCodeFilter,
        ReferType,
        DateFuncPara,
        DateFuncDateType,
        DefaultKeepRow
    }
}
