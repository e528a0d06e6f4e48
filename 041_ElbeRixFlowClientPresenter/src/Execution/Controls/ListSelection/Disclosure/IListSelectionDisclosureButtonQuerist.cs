/*
 * Queries a disclosure button needs about the current choice: the list instance id, the
 * multiselect flag, the selected positions, and each position's large and small texts and IMaybe
 * colour.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Disclosure
{
    public interface IListSelectionDisclosureButtonQuerist
    {
        ListSelectionInstanceId InstanceIdentifier();
        bool AllowMultiSelection();
        IEnumerable<ListSelectionPosition> SelectedPositions();
        string LargeTextOfPosition(ListSelectionPosition position);
        string SmallTextOfPosition(ListSelectionPosition position);
        IMaybe<ColorCode> ColorOfPosition(ListSelectionPosition position);
    }
}
