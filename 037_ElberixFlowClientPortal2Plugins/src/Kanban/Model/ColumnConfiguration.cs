/*
 * Settings of one Kanban column: status value, title, colors, count limits, visibility and order.
 * With no constructor, the strings start null, Code is Guid.Empty, Visible is false and the counts
 * are null. A null TranslationKey makes translation derive the key from Text.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Plugins.Kanban.Model
{
    public class ColumnConfiguration
    {
        public string StatusValue { get; set; }
        public string Text { get; set; }
        public Guid Code { get; set; }
        public int? MaxCount { get; set; }
        public int? MinCount { get; set; }
        public bool Visible { get; set; }
        public int OrderId { get; set; }
        public int Position { get; set; }
        public string TextColor { get; set; }
        public string HeaderColor { get; set; }

        // Translation
        public string TranslationKey { get; set; }
    }
}
