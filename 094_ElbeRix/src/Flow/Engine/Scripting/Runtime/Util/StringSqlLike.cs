/*
 * Tests a string against a SQL LIKE pattern, ignoring case. SqlLike walks the input once with
 * index j while index i moves through the pattern, switching modes for '%', '_' and bracket lists.
 * After a mismatch it sends i back to the last '%' group reached, so that wildcard can absorb more
 * input. The result is true only when no mismatch was final and the pattern was used up, apart
 * from trailing '%' signs.
 */
namespace ElbeRix.Flow.Engine.Scripting.Runtime.Util
{
    using System.Collections.Generic;

    public static class StringSqlLike
    {
        /// <summary>
        ///     SQL-like MatchPattern extension for string
        /// </summary>
        /// <param name="pattern"> 
        ///		Pattern for SqlLike operation 
        ///		<para>Support special characters for pattern: </para>
        ///		<para>% - any string, you can use when you do not know any char;
        ///		_ - any char. Do not use '_' when you know concrete position;
        ///		[list_of_chars] or [r1-r1]- one of provided chars or range of chars;
        ///		[^list_of_chars] or [^r1-r1] - any char except the provided ones</para></param>
        public static bool SqlLike(this string str, string pattern)
        {
            bool isMatch = true;
            bool isWildCard = false;
            bool isSingleChar = false;
            bool isCharList = false;
            bool isCharListInversion = false;
            bool isEof = false;
            // Pattern position of the last '%' group reached. While it is -1, no '%' has been
            // seen, so any mismatch is final.
            int startWildCard = -1;
            int i = 0;
            List<char> charList = new List<char>();
            char currentPatternChar = '\x0';

            for (int j = 0; j < str.Length; j++)
            {
                char currentChar = str[j];

                isEof = i >= pattern.Length; //signals wrong matching pattern
                if (!isEof)
                {
                    currentPatternChar = pattern[i];
                    // On entering a '%' group, every consecutive '%' is skipped and the character
                    // after them becomes the literal the wildcard waits for. i stays on that
                    // character until it is matched.
                    if (!isWildCard && currentPatternChar == '%')
                    {
                        startWildCard = i;
                        isWildCard = true;
                        while (i < pattern.Length && pattern[i] == '%') // example '%%a'
                        {
                            i++;
                        }
                        if (i >= pattern.Length)
                        {
                            // '%' - last char is '%': return true
                            currentPatternChar = '\x0';
                        }
                        else
                        {
                            currentPatternChar = pattern[i];
                            // A '_' or '[' after '%' is taken by its own branch below.
                            isWildCard = currentPatternChar != '_' && currentPatternChar != '[';
                        }
                    }
                    if (currentPatternChar == '_')
                    {
                        isSingleChar = true;
                        i++;
                    }
                    else if (currentPatternChar == '[') // Starting of character list
                    {
                        i++;

                        if (pattern[i] == '^') // Inversion
                        {
                            isCharListInversion = true;
                            i++;
                        }
                        else
                        {
                            isCharList = true;
                        }

                        charList.Clear();

                        // A range is recognized only when the bracket holds exactly 'x-y', as in
                        // '[a-f]', which fills the list with upper-case 'A' through 'F'. In any
                        // other bracket, every character up to ']' is taken literally by the loop
                        // below.
                        if (pattern[i + 1] == '-' && pattern[i + 3] == ']') //Range of characters
                        {
                            char from = char.ToUpper(pattern[i]);
                            i = i + 2;
                            char to = char.ToUpper(pattern[i]);

                            if (from <= to)
                            {
                                for (char ch = from; ch <= to; ch++)
                                {
                                    charList.Add(ch);
                                }
                            }
                            i++;
                        }

                        while (i < pattern.Length && pattern[i] != ']')
                        {
                            charList.Add(char.ToUpper(pattern[i]));
                            i++;
                        }

                        i++;
                    }
                }
                else
                {
                    // The input is longer than the pattern has consumed; no pattern character is
                    // left to compare against.
                    currentPatternChar = '\x0';
                }

                // While waiting after a '%', input characters are absorbed until one equals the
                // awaited literal, ignoring case. When '%' ends the pattern, the awaited character
                // is '\x0', so ordinary characters keep being absorbed.
                if (isWildCard)
                {
                    if (char.ToUpper(currentChar) == char.ToUpper(currentPatternChar))
                    {
                        isWildCard = false;
                        i++;
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (isSingleChar)
                {
                    isSingleChar = false;
                    continue;
                }
                else if (isCharList || isCharListInversion)
                {
                    bool isInList = charList.Contains(char.ToUpper(currentChar));

                    if ((isCharListInversion && isInList) || (isCharList && !isInList))
                    {
                        // A failed list test after a '%' sends i back to that '%' group, and the
                        // next input character starts a new wildcard search.
                        if (startWildCard >= 0)
                        {
                            i = startWildCard;
                        }
                        else
                        {
                            isMatch = false;
                            break;
                        }
                    }

                    isCharListInversion = isCharList = false;
                    continue;
                }
                else
                {
                    // Example, 'abab' against '%ab': input positions 0 and 1 match 'a' and 'b'. At
                    // position 2 the pattern is used up, so i returns to the '%' and position 2 is
                    // read again. 'a' and 'b' then match positions 2 and 3, leaving i at 3, the
                    // end of the pattern.
                    if (char.ToUpper(currentChar) != char.ToUpper(currentPatternChar))
                    {
                        if (startWildCard >= 0)
                        {
                            i = startWildCard;
                            // The current character is read again from the '%'.
                            j--;
                        }
                        else
                        {
                            isMatch = false;
                            break;
                        }
                    }
                    else
                    {
                        i++;
                    }
                }
            }

            // Leftover pattern counts as used up only if it is all '%'. So 'a' against 'a%%' is
            // true, an empty string against '%' is true, and an empty string against '_' is false.
            isEof = i >= pattern.Length;
            if (isMatch && !isEof)
            {
                bool isRestOfPatternOnlyWildCard = true;
                for (int j = i; j < pattern.Length; j++)
                {
                    if (pattern[j] != '%')
                    {
                        isRestOfPatternOnlyWildCard = false;
                        break;
                    }
                }

                if (isRestOfPatternOnlyWildCard)
                {
                    isEof = true;
                }
            }

            return (!isMatch) ? isMatch : isEof;
        }
    }
}
