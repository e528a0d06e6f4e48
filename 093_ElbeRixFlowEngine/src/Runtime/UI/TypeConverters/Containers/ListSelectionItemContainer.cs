/*
 * Internal holder of a selectable list input's rows, prompt, auto-show flag, inline option,
 * allow-empty flag and parent input container. The constructor sets Rows first, but the assignment
 * order has no effect because each property is independent.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using ElbeRix.Flow.Engine.Model.UI;

    internal class ListSelectionItemContainer
    {
        public ListSelectionItemContainer(
            string prompt,
            bool autoShow,
            SelectableListRowCollection rows,
            ListSelectionInlineOption inlineOption,
            bool allowEmpty,
            InputInteractionItemContainer parent)
        {
            // The row collection object is kept by reference, not copied.
            this.Rows = rows;
            this.Prompt = prompt;
            this.AutoShow = autoShow;
            this.InlineOption = inlineOption;
            this.AllowEmpty = allowEmpty;
            this.Parent = parent;
        }

        public SelectableListRowCollection Rows { get; private set; }

        public InputInteractionItemContainer Parent { get; private set; }

        public string Prompt { get; private set; }

        public bool AutoShow { get; private set; }

        public bool AllowEmpty { get; private set; }

        public ListSelectionInlineOption InlineOption { get; private set; }
    }
}
