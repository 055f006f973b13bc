/*
 * String tests: numeric-form checks, extraction of Arabic-script words, and order-sensitive list
 * equality.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace InfrastructureLayer.HelperClass
{
    public static class CheckStr
    {
        public static bool IsFloatOrIntOrDouble(string text)
        {
            // Accepts digits with an optional sign and one fractional part, padded by whitespace.
            // " -12.5 " passes; "1,000", ".5" and "1e3" fail.
            return text != null && Regex.IsMatch(text, @"^\s*[-+]?[0-9]+(\.[0-9]+)?\s*$");
        }

        public static bool IsInt(string text)
        {
            return int.TryParse(text, out _);
        }

        public static List<string> ExportWordPersionInText(string text)
        {
            // Keeps only letters of the Arabic block, so digits, punctuation and a zero-width
            // non-joiner split words. Null text throws.
            return Regex.Matches(text, @"[\p{IsArabic}-[\P{L}]]+").Cast<Match>().Select(m => m.Value).ToList();
        }

        public static bool SequenceEqual(List<string> first, List<string> second)
        {
            return first.SequenceEqual(second);
        }
    }
}
