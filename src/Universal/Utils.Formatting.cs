/*
 * Turns numbers and text into words. FileSizeFormatProvider scales byte counts to B, kB, MB, GB or
 * TB for format strings that start with "fs", and FormatNumber groups digits in threes. The Czech
 * number-to-word converter works on the decimal string and calls itself on the trailing digits.
 * TranscribeText respells some words, turns symbols into Czech words, keeps only letters, digits
 * and spaces, and then uses the converter on digit runs. TranscribeButtonText wraps TranscribeText
 * and may return two forms.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Universal
{
    public static partial class Utils
    {
        /// <summary>
        /// Serves as both provider and formatter, because GetFormat hands out this instance for
        /// ICustomFormatter. For example, string.Format(new FileSizeFormatProvider(), "{0:fs1}",
        /// 1536) reaches Format and gives "1.5kB" under a culture that uses a dot.
        /// </summary>
        public class FileSizeFormatProvider : IFormatProvider, ICustomFormatter
        {
            /// <summary>
            /// Units step by 1024, and a size moves up a unit only when it is strictly greater than
            /// that unit. So exactly 1024 stays in bytes and gives "1,024 B" with en-US grouping.
            /// </summary>
            private const decimal OneKiloByte = 1024M;
            private const decimal OneMegaByte = OneKiloByte * 1024M;
            private const decimal OneGigaByte = OneMegaByte * 1024M;
            private const decimal OneTeraByte = OneGigaByte * 1024M;
            private const string fileSizeFormat = "fs";

            public object GetFormat(Type formatType)
            {
                if (formatType == typeof(ICustomFormatter)) return this;
                return null;
            }

            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                // Null or non-"fs" formats, and strings, get ordinary formatting. A string is kept
                // out here because Convert.ToDecimal would try to parse it.
                if ((format == null) || !format.StartsWith(fileSizeFormat)) return defaultFormat(format, arg, formatProvider);
                if (arg is string) return defaultFormat(format, arg, formatProvider);
                decimal size;
                // Values that cannot become decimal fall back on ordinary formatting instead of
                // throwing.
                try { size = Convert.ToDecimal(arg); }
                catch (InvalidCastException) { return defaultFormat(format, arg, formatProvider); }
                // Whatever follows "fs" is used as the decimal count, so "fs3" gives "3". It goes
                // unchecked into the "N" format.
                string precision = format.Substring(2);
                string suffix;
                // Negative values fail every test and land in the byte branch.
                if (size > OneTeraByte)
                {
                    size /= OneTeraByte;
                    suffix = "TB";
                }
                else if (size > OneGigaByte)
                {
                    size /= OneGigaByte;
                    suffix = "GB";
                }
                else if (size > OneMegaByte)
                {
                    size /= OneMegaByte;
                    suffix = "MB";
                }
                else if (size > OneKiloByte)
                {
                    size /= OneKiloByte;
                    suffix = "kB";
                }
                else
                {
                    // Only bytes put a space before the unit. Bytes default to no decimals, while
                    // larger units default to two. An explicit precision still applies, so "fs2"
                    // on 512 gives "512.00 B".
                    suffix = " B";
                    if (string.IsNullOrEmpty(precision)) precision = "0";
                }
                if (string.IsNullOrEmpty(precision)) precision = "2";
                // string.Format here uses the current culture for separators. For example, 5767168
                // with "fs" is divided by 1048576 to 5.5 and gives "5.50MB".
                return string.Format("{0:N" + precision + "}{1}", size, suffix);
            }

            /// <summary>
            /// An IFormattable receives the original format and provider. Anything else uses plain
            /// ToString, which ignores the format.
            /// </summary>
            private static string defaultFormat(string format, object arg, IFormatProvider formatProvider)
            {
                IFormattable formattableArg = arg as IFormattable;
                if (formattableArg != null) return formattableArg.ToString(format, formatProvider);
                return arg.ToString();
            }
        }

        #region Formatting
        /// <summary>
        /// Inserts the separator every three digits from the right, e.g. 1234567 with ' ' gives "1
        /// 234 567". No separator follows a minus sign, so -123456 gives "-123,456" with ','.
        /// </summary>
        public static string FormatNumber(long aValue, char aSeparator)
        {
            StringBuilder tmp = new StringBuilder(aValue.ToString());
            string res = "";
            int cnt = 0;
            for (int i = tmp.Length - 1; i >= 0; i--)
            {
                cnt++;
                // Digits are taken right to left and prepended, and cnt counts the digits since
                // the last separator. The i != 0 test keeps a separator off the front, so 123456
                // gives "123,456", not ",123,456".
                res = tmp[i] + res;
                if ((cnt == 3) && (i != 0) && (tmp[i - 1] != '-'))
                {
                    res = aSeparator + res;
                    cnt = 0;
                }
            }
            return res;
        }
        #endregion

        #region Number to word
        /// <summary>
        /// Builds Czech words, each followed by a space, chosen by digit count. Lengths 3 to 6 name
        /// the leading part and recurse on the rest with aPrintZero false, so a zero remainder adds
        /// nothing. More than six digits fall through to the loop at the end.
        /// </summary>
        private static string ConvertNumberToWord(string cislo, bool aPrintZero)
        {
            // Parsing and printing again strips leading zeros from recursive substrings, so "05"
            // becomes "5" and "00" becomes "0". For example, 305 gives "tři sta " plus the words
            // for "5".
            long a = long.Parse(cislo);
            cislo = a.ToString();
            string[] slovo1 = new string[] { "", "jedna ", "dva ", "tři ", "čtyři ", "pět ", "šest ", "sedm ", "osm ", "devět " };
            string[] slovo10 = new string[] { "", "deset ", "dvacet ", "třicet ", "čtyřicet ", "padesát ", "šedesát ", "sedmdesát ", "osmdesát ", "devadesát " };
            Dictionary<int, string> slovo11 = new Dictionary<int, string>();
            slovo11.Add(11, "jedenáct ");
            slovo11.Add(12, "dvanáct ");
            slovo11.Add(13, "třináct ");
            slovo11.Add(14, "čtrnáct ");
            slovo11.Add(15, "patnáct ");
            slovo11.Add(16, "šestnáct ");
            slovo11.Add(17, "sedmnáct ");
            slovo11.Add(18, "osmnáct ");
            slovo11.Add(19, "devatenáct ");

            int CLength = cislo.Length;

            // A zero reached through recursion yields "". Only a zero at the top level or in the
            // digit loop prints "nula ".
            if (cislo == "0")
            {
                if (!aPrintZero) return "";
                else return "nula ";
            }
            else if (CLength == 1)
                return slovo1[int.Parse(cislo)];
            else if (CLength == 2)
            {
                // 10 is handled directly and 11 to 19 come from slovo11. Other values join tens
                // and units, so 42 gives "čtyřicet dva ".
                string a10 = cislo[0].ToString() + cislo[1].ToString();
                if (a10.Equals("10")) return "deset ";
                else if (int.Parse(a10) < 20) return slovo11[int.Parse(a10)];
                else return slovo10[int.Parse(cislo[0].ToString())] + slovo1[int.Parse(cislo[1].ToString())];
            }
            else if (CLength == 3)
            {
                // The leading digit picks the hundreds form: 1 and 2 have fixed words, 3 and 4
                // take "sta", and 5 to 9 take "set".
                if (cislo[0] == '1')
                    return "sto " + ConvertNumberToWord(cislo.Substring(1), false);
                else if (cislo[0] == '2')
                    return "dvě stě " + ConvertNumberToWord(cislo.Substring(1), false);
                else if ((cislo[0] == '3') || (cislo[0] == '4'))
                    return slovo1[int.Parse(cislo[0].ToString())] + "sta " + ConvertNumberToWord(cislo.Substring(1), false);
                else return slovo1[int.Parse(cislo[0].ToString())] + "set " + ConvertNumberToWord(cislo.Substring(1), false);
            }
            else if (CLength == 4)
            {
                // "tisíce" follows 2 to 4 and "tisíc" follows the rest. For example, 2500 gives
                // "dva tisíce pět set ".
                if (cislo[0] == '1') return "tisíc " + ConvertNumberToWord(cislo.Substring(1), false);
                else
                    if (int.Parse(cislo[0].ToString()) < 5) return slovo1[int.Parse(cislo[0].ToString())] + "tisíce " + ConvertNumberToWord(cislo.Substring(1), false);
                    else return slovo1[int.Parse(cislo[0].ToString())] + "tisíc " + ConvertNumberToWord(cislo.Substring(1), false);
            }
            else if (CLength == 5)
            {
                // pom holds the first two digits. With leading zeros stripped it lies between 10
                // and 99, so one of the branches always returns.
                int pom = int.Parse(cislo[0].ToString() + cislo[1].ToString());

                if (pom == 10)
                    return "deset tisíc " + ConvertNumberToWord(cislo.Substring(2), false);
                else if (pom < 20)
                    return slovo11[pom] + "tisíc " + ConvertNumberToWord(cislo.Substring(2), false);
                else if (pom < 100)
                    return slovo10[int.Parse(cislo[0].ToString())] + slovo1[int.Parse(cislo[1].ToString())] + "tisíc " + ConvertNumberToWord(cislo.Substring(2), false);
            }
            else if (CLength == 6)
            {
                // With a zero in the ten-thousands place the hundreds of thousands, the thousands
                // digit and "tisíc" or "tisíce" are read apart, e.g. 101500 gives "sto jedna tisíc pět set".
                if (cislo[1] == '0')
                    return ConvertNumberToWord(cislo.Substring(0, 1) + "00", false) + ConvertNumberToWord(cislo.Substring(2, 1), false) + ((cislo[2] >= '2') && (cislo[2] <= '4') ? "tisíce " : "tisíc ") + ConvertNumberToWord(cislo.Substring(3), false);
                if (cislo[0] == '1')
                {
                    // With a nonzero ten-thousands digit the whole remaining five digits are read as
                    // thousands, e.g. 123456 becomes "sto " plus the words for 23456.
                    return "sto " + ConvertNumberToWord(cislo.Substring(1), false);
                }
                else
                    if (cislo[0] == '2') return "dvě stě " + ConvertNumberToWord(cislo.Substring(1), false);
                    else
                        if ((cislo[0] == '3') || (cislo[0] == '4'))
                            return slovo1[int.Parse(cislo[0].ToString())] + "sta " + ConvertNumberToWord(cislo.Substring(1), false);
                        else return slovo1[int.Parse(cislo[0].ToString())] + "set " + ConvertNumberToWord(cislo.Substring(1), false);

            }
            // Reached only for more than six digits, which are read one at a time with zeros
            // spoken. For example, 1000000 gives "jedna" followed by six "nula".
            string tmp = "";
            foreach (char x in cislo) tmp += ConvertNumberToWord(x.ToString(), true);
            return tmp;
        }

        public static string ConvertNumberToWord(long aCislo)
        {
            // Trim removes the trailing space that every word carries.
            return ConvertNumberToWord(aCislo.ToString(), true).Trim();
        }

        public static string[] TranscribeButtonText(string aText, bool aToShow)
        {
            // Removing each '&' first keeps it from becoming " and ".
            aText = aText.Replace("&", "");
            string[] res = new string[] { TranscribeText(aText, false, aToShow) };
            // When the text transcribes to "oukej", "okej" is returned as a second form.
            if (res[0].Equals("oukej")) res = new string[] { "oukej", "okej" };
            return res;
        }

        //aFullTranscribe - vsude kde se dejak utvari tecka
        public static string TranscribeText(string aText, bool aFullTranscribe, bool aToShow)
        {
            // The steps run in this order: respellings, symbols to words, character filtering,
            // digits to words, space cleanup, then whole-text button names. With aToShow true, the
            // respellings, digit conversion and button names are skipped.
            if (aText == null) return "";
            string res = "";
            char last = ' ';
            Dictionary<string, string> distortedWords = new Dictionary<string, string>();
            distortedWords.Add("e-mail", "ímejl");
            distortedWords.Add("offline", "oflajn");
            distortedWords.Add("diktování", "dyktování");
            distortedWords.Add("minimaliz", "minymaliz");
            distortedWords.Add("micro", "majkro");
            distortedWords.Add("word", "vord");

            Dictionary<string, string> distortedButtons = new Dictionary<string, string>();
            distortedButtons.Add("ok", "oukej");
            distortedButtons.Add("cancel", "Kencl");

            if (!aToShow)
            {
                // The search runs on a lower-cased copy, and the splice uses the same index in
                // aText, which relies on ToLower keeping the length. The loop repeats until no
                // occurrence is left, so "Offline" becomes "oflajn".
                string tmp = aText.ToLower();
                foreach (KeyValuePair<string, string> word in distortedWords)
                {
                    while (tmp.Contains(word.Key))
                    {
                        aText = aText.Substring(0, tmp.IndexOf(word.Key)) + word.Value + aText.Substring(tmp.IndexOf(word.Key) + word.Key.Length);
                        tmp = aText.ToLower();
                    }
                }
            }
            // Each symbol becomes a word padded with spaces, and doubled spaces are collapsed
            // later.
            aText = aText.Replace("*", " hvězdička ");
            aText = aText.Replace("<", " menší ");
            aText = aText.Replace(">", " větší ");
            aText = aText.Replace(",", " čárka ");
            aText = aText.Replace(";", " středník ");
            aText = aText.Replace(":", " dvojtečka ");
            aText = aText.Replace("?", " otazník ");
            aText = aText.Replace("!", " vykřičník ");
            aText = aText.Replace("/", " lomeno ");
            aText = aText.Replace("'", " apostrof ");
            aText = aText.Replace("(", " závorka ");
            aText = aText.Replace(")", " závorka ");
            aText = aText.Replace("-", " pomlčka ");
            aText = aText.Replace("\"", " uvozovky ");
            aText = aText.Replace("%", " procento ");
            aText = aText.Replace("[", " závorka ");
            aText = aText.Replace("]", " závorka ");
            aText = aText.Replace("+", " plus ");
            aText = aText.Replace("=", " rovnáse ");
            aText = aText.Replace("@", " zavináč ");
            aText = aText.Replace("~", " tilda ");
            aText = aText.Replace("^", " stříška ");
            aText = aText.Replace("#", " křížek ");
            aText = aText.Replace("&", " and ");
            // Runs after the '-' replacement so that a lowercase "e-mail" joins back into "email".
            // With aToShow false, the respelling has already turned it into "ímejl".
            aText = aText.Replace("e pomlčka mail", "email");

            foreach (char x in aText)
            {
                // Letters and decimal digits pass unchanged. Any character not handled in the
                // switch is dropped, since there is no default.
                if ((System.Globalization.CharUnicodeInfo.GetUnicodeCategory(x) == System.Globalization.UnicodeCategory.UppercaseLetter) ||
                    (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(x) == System.Globalization.UnicodeCategory.LowercaseLetter) ||
                    (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(x) == System.Globalization.UnicodeCategory.DecimalDigitNumber)) res += x;
                else
                    switch (x)
                    {
                        case ' ': res += " ";
                            break;
                        case '_': res += " ";
                            break;
                        case '.':
                            // A dot is read as "tečka" in full mode or right after an ASCII digit,
                            // so "3.5" gives "3 tečka 5". last holds the previous character,
                            // including dropped ones.
                            if (aFullTranscribe || ((last >= '0') && (last <= '9'))) res += " tečka ";
                            else res += " ";
                            break;
                    }
                last = x;
            }
            if (!aToShow)
            {
                string cislice = "0123456789";
                char[] charsCislice = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
                // Each pass replaces the leftmost run of ASCII digits with its words padded with
                // spaces, so "2 kusy" gives " dva  kusy". The loop ends because the words contain
                // no digits.
                while (res.IndexOfAny(charsCislice) != -1)
                {
                    int beg = res.IndexOfAny(charsCislice);
                    int end = beg + 1;
                    while ((end < res.Length) && (cislice.IndexOf(res[end]) != -1)) end++;
                    string tmp = Substring(res, beg, end);
                    res = res.Remove(beg, tmp.Length);
                    tmp = ConvertNumberToWord(long.Parse(tmp));
                    res = res.Insert(beg, " " + tmp + " ");
                }
            }
            res = res.Trim();
            while (res.IndexOf("  ") != -1) res = res.Replace("  ", " ");
            if (!aToShow)
            {
                // Only a whole text equal to "ok" or "cancel", ignoring case, is swapped, so "OK"
                // becomes "oukej".
                string toCompare = res.ToLower();
                foreach (KeyValuePair<string, string> word in distortedButtons)
                    if (toCompare.Equals(word.Key)) res = word.Value;
            }
            return res;
        }
        #endregion
    }
}
