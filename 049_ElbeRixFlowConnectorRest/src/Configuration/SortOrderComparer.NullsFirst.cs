/*
 * Orders strings with nulls first, then the strings listed in SortOrder by their position, then
 * all others by string CompareTo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    public class SortOrderComparer : IComparer<string>
    {
        public List<string> SortOrder { get; set; } = new List<string>();

        public int Compare(string x, string y)
        {
            if (x == null)
			{
				if (y == null)
				{
					return 0;
				}
				return -1;
			}

			if (y == null)
			{
				return 1;
			}

            if (SortOrder.Contains(x) && !SortOrder.Contains(y))
            {
                return -1;
            }
			if (SortOrder.Contains(y) && !SortOrder.Contains(x))
			{
				return 1;
			}
            if (!SortOrder.Contains(x) && !SortOrder.Contains(y))
            {
                return x.CompareTo(y);
            }

            // For example, with SortOrder [id, name], id sorts before name (0 vs 1), and name
            // sorts before age because age is not listed.
            return SortOrder.IndexOf(x).CompareTo(SortOrder.IndexOf(y));
        }
    }
}
