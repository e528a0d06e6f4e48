/*
 * Internal holder of a non-selectable list's prompt, its rows and the parent interaction
 * container. The rows sequence is stored as passed, without copying.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System.Collections.Generic;
    using ElbeRix.Flow.Engine.Text;

    internal class ListPresentationItemContainer
    {
        public ListPresentationItemContainer(
            string prompt,
            IEnumerable<NonSelectableListRow> rows,
            InteractionItemContainer parent)
        {
            this.Prompt = prompt;
            this.Rows = rows;
            this.Parent = parent;
        }

        public InteractionItemContainer Parent { get; private set; }

        public IEnumerable<NonSelectableListRow> Rows { get; private set; }

        public string Prompt { get; private set; }
    }
}
