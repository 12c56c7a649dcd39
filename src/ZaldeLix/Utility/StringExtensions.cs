/*
 * String helpers for null handling, case-insensitive search and case conversion. Every case
 * conversion goes through ToFormat, which walks the string once and decides for each letter
 * whether it starts a new word. The public methods only choose whether the first letter counts as
 * a word start and which functions render word-start letters and other letters.
 */
using System;
using System.Text;

namespace ZaldeLix.Utility
{
	public static class StringExtensions
	{
        public static string ToPascalCase(this string value)
        {
            return ToFormat(value, true, ToUpper, ToLower);
        }

        public static string ToCamelCase(this string value)
        {
            return ToFormat(value, false, ToUpper, ToLower);
        }

        /// <summary>
        /// Word starts get the separator, and every letter is uppercased: "fooBar" gives "FOO_BAR".
        /// </summary>
        public static string ToSeparatedUpper(this string value, string separator = "_")
        {
            return ToFormat(value, false, GetPrefixToUpper(separator), ToUpper);
        }

        public static string ToSeparatedLower(this string value, string separator = "-")
        {
            return ToFormat(value, false, GetPrefixToLower(separator), ToLower);
        }

        public static string ToSeparated(this string value, string separator = " ")
        {
            return ToFormat(value, false, GetPrefixer(separator), Identity);
        }

        public static string Safe(this string value)
		{
			return value.Safe(string.Empty);
		}

		public static string Safe(this string value, string fallback)
		{
			return value != null ? value : fallback;
		}

		public static bool IsNullOrEmpty(this string value)
		{
			return value == null || value.Length == 0;
		}

		public static bool IsNullOrWhiteSpace(this string value)
		{
			if (value == null)
			{
				return true;
			}

			foreach (var letter in value)
			{
				if (!char.IsWhiteSpace(letter))
				{
					return false;
				}
			}

			return true;
		}

        public static bool ContainsNoCase(this string value, string subString)
        {
            if(value == null)
            {
                return false;
            }
            else
            {
                // A null value gives false instead of throwing.
                return value.IndexOf(subString, StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        /// <summary>
        /// This is not an extension method, so it is called as StringExtensions.Capitalize(value).
        /// Only the first letter is uppercased, after any leading non-letters: "  abc" gives "
        /// Abc". A string with no letters comes back unchanged.
        /// </summary>
        public static string Capitalize(string value)
        {
            if (value == null)
            {
                return value;
            }

            for (int i = 0; i < value.Length; i++)
            {
                if (char.IsLetter(value[i]))
                {
                    if (!char.IsUpper(value[i]))
                    {
                        var builder = new StringBuilder(value);
                        builder[i] = char.ToUpper(builder[i]);
                        value = builder.ToString();
                    }
                    break;
                }
            }

            return value;
        }

        private static Func<char, string> GetPrefixToUpper(string prefix)
        {
            return c => prefix + char.ToUpper(c);
        }

        private static Func<char, string> GetPrefixToLower(string prefix)
        {
            return c => prefix + char.ToLower(c);
        }

        private static Func<char, string> GetPrefixer(string prefix)
        {
            return c => prefix + c;
        }

        private static string ToUpper(char c)
        {
            return char.ToUpper(c).ToString();
        }

        private static string ToLower(char c)
        {
            return char.ToLower(c).ToString();
        }

        private static string Identity(char c)
        {
            return c.ToString();
        }

        /// <param name="value">The string being formatted.</param>
        /// <param name="isFirstSplitLetter">Whether to split the first letter.</param>
        /// <param name="toSplitLetter">The function to convert the split letters.</param>
        /// <param name="toNonSplitLetter">The function to convert the regular letters.</param>
        private static string ToFormat(
            string value,
            bool isFirstSplitLetter,
            Func<char, string> toSplitLetter,
            Func<char, string> toNonSplitLetter)
        {
            if (value == null)
            {
                return value;
            }

            var builder = new StringBuilder(value.Length);

            var isSplitLetter = isFirstSplitLetter;
            var wasLastUpper = false;
            var wasLastLetter = false;

            for (int i = 0; i < value.Length; i++)
            {
                var letter = value[i];

                // Characters that are neither letters nor digits are dropped, and digits are kept
                // without starting a word.
                if (!char.IsLetter(letter))
                {
                    if (char.IsDigit(letter))
                    {
                        builder.Append(toNonSplitLetter(letter));
                    }

                    // A non-letter after a letter makes the next letter start a word, so
                    // ToPascalCase of "hello world" gives "HelloWorld". Leading separators never
                    // do this, because no letter came before them.
                    isSplitLetter |= wasLastLetter;
                }
                else
                {
                    var isUpper = char.IsUpper(letter);

                    // Inside a word, only a change from lower to upper case starts a new word, so
                    // a run of capitals stays one word: ToPascalCase of "HTTPServer" gives
                    // "Httpserver".
                    if (isSplitLetter || (wasLastLetter && !wasLastUpper && isUpper))
                    {
                        builder.Append(toSplitLetter(letter));
                        isSplitLetter = false;
                    }
                    else
                    {
                        builder.Append(toNonSplitLetter(letter));
                    }

                    wasLastUpper = isUpper;
                    wasLastLetter = true;
                }
            }

            return builder.ToString();
        }
	}
}
