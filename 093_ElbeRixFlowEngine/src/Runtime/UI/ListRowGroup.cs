/*
 * A set of list rows sharing one text; Group is its position among the groups, and Rows is copied
 * to a list when built.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class ListRowGroup<T>
        where T : ListRow
    {
        public ListRowGroup(string text, IEnumerable<T> rows, int group)
        {
            this.Text = text;
            this.Rows = rows.ToList();
            this.Group = group;
        }

        public string Text { get; }
        public int Group { get; }
        public IReadOnlyList<T> Rows { get; }
    }
}
