/*
 * Substitutes caller-supplied strings, in order, for each %v placeholder in a message; BuildLocale
 * is the public entry and hands the work to the private count-and-replace loop.
 */
using System;
using System.Text.RegularExpressions;

namespace GALLANIX.Core.Languages
{

    /// <summary>
    /// Provides utility methods for localizing some texts.
    /// </summary>
    public class Intl
    {

        public static string BuildLocale(String localeValue, String[] args)
        {
            return FormatArguments(localeValue, args);
        }

        private static String FormatArguments(String message, String[] args)
        {
            string formatted = message;
            // Counted once on the untouched message, so args needs at least this many elements or
            // indexing throws.
            int pMatches = Regex.Matches(message, "%v").Count;
            int searchFrom = 0;
            for (int i = 0; i < pMatches; ++i)
            {
                formatted = ReplaceFirst(formatted, "%v", args[i], ref searchFrom);
            }
            return formatted;
        }

        private static string ReplaceFirst(string text, string search, string replace, ref int searchFrom)
        {
            int pos = text.IndexOf(search, searchFrom);
            if (pos < 0)
            {
                return text;
            }
            // Resuming after the inserted text keeps a %v inside an argument from being replaced;
            // e.g. "a%vb%v" with "x","y" gives "axby".
            searchFrom = pos + replace.Length;
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }

    }



}
