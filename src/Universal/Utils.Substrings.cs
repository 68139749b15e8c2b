/*
 * Substring takes an exclusive end index, with -1 meaning the end, so ("abcdef", 1, 3) gives "bc".
 * SubstringCount counts non-overlapping regex matches, escaping plain text first, so "aa" occurs
 * twice in "aaaa".
 */
using System.Text.RegularExpressions;

namespace Universal
{
    public static partial class Utils
    {
        public static string Substring(string aString, int aFrom, int aTo)
        {
            if (aTo == -1) aTo = aString.Length;
            return aString.Substring(aFrom, aTo - aFrom);
        }

        public static int SubstringCount(string aText, string aSearchedSubstring, bool aIgnoreCase)
        {
            return SubstringCount(aText, aSearchedSubstring, false, aIgnoreCase);
        }

        public static int SubstringCount(string aText, string aSearchedSubstring, bool aIsRE, bool aIgnoreCase)
        {
            if (!aIsRE) aSearchedSubstring = Regex.Escape(aSearchedSubstring);
            Regex regex = new Regex(aSearchedSubstring, aIgnoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
            MatchCollection matches = regex.Matches(aText);
            return matches.Count;
        }
    }
}
