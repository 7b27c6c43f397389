/*
 * Maps the display names of date predicates to their @Date replacer tokens and back again.
 * GetDateReplacer builds a new list on every call, with the name as PropertyName and the token as
 * FieldName. GetDataReplacerName scans that list to turn a token back into its name.
 */
namespace UFIDA.U8.UAP.JoinQuery.DataEntity
{
    public static class DatePredicate
    {
        public static SourceFieldCollections GetDateReplacer()
        {
            SourceFieldCollections list = new SourceFieldCollections();

            list.Add(new SourceField("本月第一日", "@Date001"));
            list.Add(new SourceField("上月第一日", "@Date002"));
            list.Add(new SourceField("今天", "@Date003"));
            list.Add(new SourceField("昨天", "@Date004"));
            list.Add(new SourceField("本月最后一日", "@Date005"));
            list.Add(new SourceField("本年第一日", "@Date006"));

            // 会计月相关的参照替换符
            list.Add(new SourceField("会计月第一日", "@Date007"));
            list.Add(new SourceField("会计月最后一日", "@Date008"));

            return list;
        }

        // 由替换符取得其对应的名称，找不到时原样返回
        public static string GetDataReplacerName(string dateVerb)
        {
            // A token that matches nothing is returned unchanged: "@Date999" yields "@Date999",
            // while "@Date003" yields its display name. The comparison is exact and
            // case-sensitive, and the first match ends the scan.
            string retValue = dateVerb;
            SourceFieldCollections list = GetDateReplacer();
            foreach (SourceField item in list)
            {
                if (item.FieldName == dateVerb)
                {
                    retValue = item.PropertyName;
                    break;
                }
            }
            return retValue;
        }


    }
}
