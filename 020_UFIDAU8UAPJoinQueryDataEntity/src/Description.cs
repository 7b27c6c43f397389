/*
 * Stores one description text together with the language ID it is written in.
 * DescriptionCollections is a list of these that can be indexed by language ID, returning the text
 * of the first matching entry or an empty string when none matches.
 */
using System;
using System.Collections.Generic;

namespace UFIDA.U8.UAP.JoinQuery.DataEntity
{
    public class Description
    {
        string _descriptionStr;
        public string DescriptionStr { get { return _descriptionStr; } set { _descriptionStr = value; } }

        string _languageID;
        public string LanguageID { get { return _languageID; } set { _languageID = value; } }

        public Description(string descriptionStr, string languageID)
        {
            // Only the constructor rejects null or empty values; the public setters accept
            // anything, so either value can later become null or empty.
            if (string.IsNullOrEmpty(descriptionStr))
                throw new ArgumentNullException("descriptionStr");

            if (string.IsNullOrEmpty(languageID))
                throw new ArgumentNullException("languageID");

            _descriptionStr = descriptionStr;
            _languageID = languageID;
        }

        public override string ToString()
        {
            // Returns the type name only when the text was emptied through the setter after
            // construction.
            if(!string.IsNullOrEmpty(_descriptionStr))
                return _descriptionStr;

            return base.ToString();
        }
    }

    public class DescriptionCollections : System.Collections.Generic.List<Description>
    {
        string s = string.Empty;

        public string this[string key]
        {
            get 
            {
                // The key is copied into the field that the Find predicate reads. Matching is
                // exact string equality, so "zh-CN" does not match "zh-cn". A missing language
                // gives string.Empty rather than null.
                s = key;
                Description d = this.Find(p => p.LanguageID == s);
                if (d != null)
                    return d.DescriptionStr;

                return string.Empty;
            }
        }

        
    }
}
