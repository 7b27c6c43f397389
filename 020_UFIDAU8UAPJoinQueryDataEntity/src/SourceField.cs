/*
 * Pairs a display name (PropertyName) with a field or token name (FieldName); DatePredicate uses
 * these pairs to map date names to @Date tokens. The parameterless constructor keeps both values
 * as empty strings, and SourceFieldCollections is a plain list of pairs.
 */
using System.Collections.Generic;

namespace UFIDA.U8.UAP.JoinQuery.DataEntity
{
    public class SourceField
    {
        public string PropertyName = string.Empty;
        public string FieldName = string.Empty;

        public SourceField(string propertyName, string fieldName)
        {
            PropertyName = propertyName;
            FieldName = fieldName;
        }

        public SourceField() { }
    }
    public class SourceFieldCollections : System.Collections.Generic.List<SourceField> { }
}
