/*
 * Internal holder of a menu selection's prompt, rows, current selected index, initial selected
 * index and parent input container. Neither index is checked against the number of rows, so a
 * value outside the range is stored as given.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System.Collections.Generic;

    internal class MenuSelectionItemContainer
    {
        public MenuSelectionItemContainer(string prompt, IEnumerable<MenuRow> rows, int selectedIndex, int initialSelectedIndex, InputInteractionItemContainer parent)
        {
            this.Prompt = prompt;
            this.Rows = rows;
            this.SelectedIndex = selectedIndex;
            this.InitialSelectedIndex = initialSelectedIndex;
            this.Parent = parent;
        }

        public string Prompt { get; private set; }

        public IEnumerable<MenuRow> Rows { get; private set; }

        public int SelectedIndex { get; private set; }

        public int InitialSelectedIndex { get; private set; }

        public InputInteractionItemContainer Parent { get; private set; }
    }
}
