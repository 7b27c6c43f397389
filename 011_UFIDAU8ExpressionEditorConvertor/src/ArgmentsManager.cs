/*
 * Gives each distinct parameter name a stable zero-based index, using static state shared across
 * all callers. The first request for a name appends it to a list and records its position in a
 * hashtable under a derived key. Later requests return that stored position until Clear empties
 * both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    public class ArgmentsManager
    {
        static Hashtable indexCache = new Hashtable();

        static List<string> parameterSet = new List<string>();

        public static int RequestArgmentIndex(string parameterName)
        {
            string key = GenerateKey(parameterName);
            if (indexCache.Contains(key))
                return (int)indexCache[key];

            parameterSet.Add(parameterName);
            indexCache.Add(key, parameterSet.Count - 1);

            return parameterSet.Count - 1;
        }

        internal static string GenerateKey(string parameterName)
        {
            return string.Format("Arg_{0}_KEY", parameterName);
        }

        internal static void Clear()
        {
            indexCache.Clear();
            parameterSet.Clear();
        }
    }
}
