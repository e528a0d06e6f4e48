/*
 * Orders strings by their index in SortOrder, puts strings not in the list after every listed one,
 * and breaks ties with string.CompareTo.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    public class SortOrderComparer : IComparer<string>
    {
        public List<string> SortOrder { get; set; } = new List<string>();

        public int Compare(string x, string y)
        {
            int xIndex = SortOrder.FindIndex((ordX) => ordX == x);
            int yIndex = SortOrder.FindIndex((ordY) => ordY == y);

            if (xIndex == yIndex) 
            {
                return x.CompareTo(y);
            }

            if (xIndex == -1)
            {
                // An unlisted string sorts last. With SortOrder {"A","B"}, "Z" gets index 2 and so
                // follows "B" at index 1.
                xIndex = SortOrder.Count;
            }

            if (yIndex == -1)
            {
                yIndex = SortOrder.Count;
            }

            return xIndex.CompareTo(yIndex);
        }
    }
}
