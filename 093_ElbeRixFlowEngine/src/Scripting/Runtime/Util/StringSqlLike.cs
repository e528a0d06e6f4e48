using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting.Runtime.Util
{
    /// <summary>
    /// Case-insensitive LIKE matching. '%' matches any run of characters, '_' matches exactly one,
    /// and [..] or [^..] matches a set or its complement.
    /// </summary>
    public static class StringSqlLike
    {
        /// <summary>
        /// Compares a string with an SQL LIKE pattern
        /// </summary>
        /// <param name="str">String to compare</param>
        /// <param name="pattern">SQL LIKE pattern</param>
        /// <returns>True if <paramref name="str"/> is LIKE <paramref name="pattern"/>, otherwise false</returns>

        public static bool SqlLike(this string str, string pattern)
        {
            bool wildcard, chRange, patternEnd, isUnequal, chMatch, sourceMatch;
            // Stays true unless a character fails to match with no earlier '%' to fall back to.
            sourceMatch = true;
            wildcard = chRange = patternEnd = isUnequal = chMatch = false;
            
            int lastWildcardIdx = -1;
            int j = 0;
            // Upper-cased members of the current [..] set, refilled for each set.
            List<char> comparerCharacters = new List<char>();
            char actualPatternCharacter = '\x00';

            // A null str throws NullReferenceException here, since an extension method can be
            // called on null.
            for (int i = 0; i < str.Length; i++)
            {
                char source = str[i];
                patternEnd = j >= pattern.Length;

                if (!patternEnd)
                {
                    actualPatternCharacter = pattern[j];
                    //we need to check for wildcard asterisks, and verify the rest of the string from the corresponding point
                    if ((!wildcard) && (actualPatternCharacter == '%'))
                    {
                        lastWildcardIdx = j;
                        wildcard = true;
                        //If it is a valid wildcard, just advance until a non-wildcard
                        for (; (j < pattern.Length) && (pattern[j] == '%'); j++) ;
                        // If the pattern ends with a % we will leave the next character as something that shouldn't be found,
                        // so the rest of the search string will match
                        if (j >= pattern.Length)
                        {
                            actualPatternCharacter = '\x00';
                        }
                        else
                        {
                            actualPatternCharacter = pattern[j];
                            // A '_' or '[' after '%' is taken by its own branch below.
                            wildcard = actualPatternCharacter != '_' && actualPatternCharacter != '[';
                        }
                    }
                    if (actualPatternCharacter == '_')
                    {
                        j++;
                        chMatch = true;

                    }
                    else if (actualPatternCharacter == '[') // [a-b][^c-d]
                    {
                        // This is character matching section.
                        if (pattern[++j] == '^')
                        {
                            isUnequal = true;
                            j++;
                        }
                        else
                        {
                            chRange = true;
                        }

                        comparerCharacters.Clear();

                        // Only the form x-y] is read as a range; [b-d] gives B, C, D. A reversed
                        // range such as [d-b] adds nothing.
                        if (pattern[j + 1] == '-' && pattern[j + 3] == ']')
                        {
                            char c1 = Char.ToUpper(pattern[j]);
                            j += 2;
                            char c2 = Char.ToUpper(pattern[j]);

                            if (c1 <= c2)
                            {
                                for (char c = c1; c <= c2; c++)
                                {
                                    comparerCharacters.Add(c);
                                }
                            }

                            j++;
                        }

                        // Other characters up to ']' are listed one by one, so [abc] gives A, B,
                        // C.
                        while (j < pattern.Length && pattern[j] != ']')
                        {
                            comparerCharacters.Add(Char.ToUpper(pattern[j]));
                            j++;
                        }

                        j++;
                    }
                }
                else
                {
                    // No pattern character is left to compare against.
                    actualPatternCharacter = '\x00';
                }

                //compare the characters
                if (wildcard)
                {
                    if (Char.ToUpper(source) == Char.ToUpper(actualPatternCharacter))
                    {
                        wildcard = false;
                        j++;
                    }
                }
                else if (chMatch)
                {
                    // Do nothing since a character match is a direct match
                    // currently this just serves as a boolean flag.
                    chMatch = false;

                }
                else if (chRange || isUnequal)
                {

                    bool charMatches = comparerCharacters.Contains(Char.ToUpper(source));

                    // [..] needs the character inside the set, [^..] needs it outside.
                    if ((isUnequal && charMatches) || (chRange && !charMatches))
                    {
                        // After an earlier '%', a mismatch resumes from that '%' instead of
                        // failing.
                        if (lastWildcardIdx >= 0)
                        {
                            j = lastWildcardIdx;
                        }
                        else
                        {
                            sourceMatch = false;
                            break;
                        }
                    }

                    // Always reset the boolean flags.
                    isUnequal = chRange = false;
                }
                else if (Char.ToUpper(source) == Char.ToUpper(actualPatternCharacter))
                {
                    j++;
                }
                else // try starting over
                {
                    if (lastWildcardIdx >= 0)
                    {
                        j = lastWildcardIdx;
                        i--;
                    }
                    else
                    {
                        sourceMatch = false;
                        break;
                    }
                }
            }

            // The source is used up. The match holds only if the pattern is used up too, or what
            // remains is all '%'. "ab" matches "ab%%" but not "abc", and an empty string matches
            // only an empty or all-'%' pattern.
            patternEnd = j >= pattern.Length;

            if (sourceMatch && !patternEnd)
            {
                bool allWildCard = true;

                for (int i = j; i < pattern.Length && allWildCard; i++)
                {
                    if (pattern[i] != '%')
                    {
                        allWildCard = false;
                    }
                }

                if (allWildCard)
                {
                    patternEnd = true;
                }
            }

            return sourceMatch && patternEnd;
        }
    }
}
