/*
 * Orders the items of a reflecting property-grid adapter by name with a pluggable string comparer.
 * The nested comparer puts names listed in a sort order first, in list order, and sorts the rest
 * after them ordinally by string comparison, with null names ahead of everything. When
 * IgnoreCategory is set, only ReflectingPropertyGridItem instances are kept, and each one is
 * flagged to ignore its category as the sequence is enumerated.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Controls.PropertyGrid
{
    public class SortedReflectingPropertyGridAdapter : ReflectingPropertyGridAdapter
    {
        public bool IgnoreCategory { get; set; }

        private class SortOrderComparer : IComparer<string>
        {
            public List<string> SortOrder { get; set; } = new List<string>();

            /// <summary>
            /// With SortOrder ["Name","Id"], "Id" vs "Age" gives -1 (listed beats unlisted), "Name"
            /// vs "Id" gives -1 (index 0 before 1), and "Age" vs "Zip" falls back to culture-aware
            /// CompareTo.
            /// </summary>
            public int Compare(string x, string y)
            {
                if (x == null)
                {
                    if (y == null) return 0;
                    return -1;
                }

                if (y == null)
                {
                    return 1;
                }

                if (SortOrder.Contains(x) && !SortOrder.Contains(y))
                    return -1;
                if (SortOrder.Contains(y) && !SortOrder.Contains(x))
                    return 1;
                if (!SortOrder.Contains(x) && !SortOrder.Contains(y))
                    return x.CompareTo(y);
                return SortOrder.IndexOf(x).CompareTo(SortOrder.IndexOf(y));
            }
        }

        /// <summary>
        /// Leaves NameComparer null, so OrderBy falls back to the default string comparer.
        /// </summary>
        public SortedReflectingPropertyGridAdapter(object obj, System.Predicate<string> validatorOrNull = null) : base(obj, validatorOrNull)
        {
        }

        public SortedReflectingPropertyGridAdapter(object obj, List<string> sortOrder,
            System.Predicate<string> validatorOrNull = null) : base(obj, validatorOrNull)
        {
            NameComparer = new SortOrderComparer {SortOrder = sortOrder};
        }

        public override IEnumerable<IPropertyGridItem> AllItems
        {
            get
            {
                if (IgnoreCategory)
                {
                    // Select is deferred, so items are flagged only while the result is being
                    // enumerated, and items of other types are dropped by OfType.
                    return (base.AllItems).OfType<ReflectingPropertyGridItem>()
                        .Select(item =>
                        {
                            item.IgnoreCategory = true;
                            return item;
                        })
                        .OrderBy(item => item.Name, NameComparer);
                }

                return base.AllItems.OrderBy(item => item.Name, NameComparer);
            }
        }

        public IComparer<string> NameComparer { get; set; }
    }
}
