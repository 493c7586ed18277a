namespace FormGen
{
    using System;

    /// <summary>
    /// Common string operations
    /// </summary>

    class Text
    {
        /// <summary>
        /// Checks if an input string contains alpha-numeric characters only. Optionally whittespaces are allowed.
        /// </summary>
        /// <param name="input">Input string</param>
        /// <param name="allowWhittespace">Input can contain whittespaces</param>
        /// <returns>True is input contains alpha-numeric characters only</returns>
        public static bool IsAlphaNumeric(string input, bool allowWhittespace)
        {
            // Null and empty input both return false, so an empty name never passes.
            if (string.IsNullOrEmpty(input)) return false;

            foreach (var c in input)
            {
                // Char.IsLetter and Char.IsNumber accept any Unicode letter or number, not only
                // ASCII. The underscore is also allowed.
                if (!(Char.IsLetter(c) || Char.IsNumber(c) || (c == '_')))
                {
                    // Whitespace passes only when allowWhittespace is set. Any other character
                    // ends the check.
                    if (!allowWhittespace || !Char.IsWhiteSpace(c))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks if an input on number format
        /// </summary>
        /// <param name="val">Input string</param>
        /// <returns>true if input is a number</returns>
        public static bool IsNumeric(string val)
        {
            int value;
            // Only values that fit in an Int32 count. For example, "3.5" and "99999999999" both
            // return false.
            return int.TryParse(val, out value);
        }

    }
}
