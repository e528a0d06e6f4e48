/*
 * Static string helpers for splitting, whitespace checks and joining lists of chars, strings,
 * GUIDs or objects with a separator.
 */
using System.Collections.Generic;
using System.Linq;

namespace System
{
	public static class StringAssistant
	{
		public static string[] Split(string s, string separator, StringSplitOptions splitOptions)
		{
			// The separator is treated as a set of single characters, not as one string. For
			// example, "a,;b" split with ",;" gives "a", "" and "b", and RemoveEmptyEntries
			// reduces that to "a" and "b".
			List<string> stringList = s.Split(separator.ToCharArray()).ToList();
			if (splitOptions == StringSplitOptions.RemoveEmptyEntries)
				return stringList.Where(x => !String.IsNullOrEmpty(x)).ToArray();

			return stringList.ToArray();
		}

        public static bool IsNullOrWhiteSpace(string theString)
        {
            if (theString == null)
            {
                return true;
            }
            // Trim strips leading and trailing whitespace, so "   " and "" both return true, while
            // " x " returns false.
            if (theString.Trim() == string.Empty)
            {
                return true;
            }
            return false;
        }

        public static string Join(string stringListSeparator, IEnumerable<char> chars)
        {
            var stringValues = chars.ToArray();
            return String.Join(stringListSeparator, stringValues);
        }

		public static string Join(string stringListSeparator, List<string> list)
		{
			return String.Join(stringListSeparator, list.ToArray());
		}

		public static string Join(string stringListSeparator, List<Guid> list)
		{
			var valueList = new List<string>();
			foreach (var value in list)
			{
				// Each Guid is formatted with its default ToString form before joining.
				valueList.Add(value.ToString());
			}
			return String.Join(stringListSeparator, valueList.ToArray());
		}

		public static string Join(string stringListSeparator, object[] items)
		{
			// Calls ToString on every item, so a null element throws NullReferenceException.
			var stringValues = items.Select(x => x.ToString()).ToArray();
			return String.Join(stringListSeparator, stringValues);
		}
	}
}
