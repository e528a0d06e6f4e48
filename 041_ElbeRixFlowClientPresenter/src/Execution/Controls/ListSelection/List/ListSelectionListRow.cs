/*
 * Exposes one list position to the view. Every property asks the querist at read time, so texts,
 * selection, color and whether the row opens its category reflect the current state rather than a
 * snapshot taken at construction.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List
{
    public class ListSelectionListRow
    {
        private readonly ListSelectionPosition _position;
        private readonly IListSelectionQuerist _querist;

        internal ListSelectionListRow(ListSelectionPosition position, IListSelectionQuerist querist)
        {
            _position = position;
            _querist = querist;
        }

        public string LargeText => _querist.LargeTextOfRow(_position);

        public string SmallText => _querist.SmallTextOfRow(_position);

        public bool IsSelected => _querist.IsSelected(_position);

        public IMaybe<ColorCode> Color => _querist.ColorOfRow(_position);

        public bool IsFirstInCategory => _querist.IsFirstItemOfCategory(_position);

        public ListSelectionPosition Position => _position;
    }
}
