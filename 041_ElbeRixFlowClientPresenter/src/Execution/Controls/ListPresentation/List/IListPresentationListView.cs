/*
 * View contract for the presented list. Initialize takes one flat sequence in which each element
 * is Either a category or a row, plus a total row count and the IListSelectionStrings also used by
 * list selection.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.List
{
    public interface IListPresentationListView
    {
        void Initialize(string prompt, IEnumerable<Either<ListPresentationListCategory, ListPresentationListRow>> list, bool hasRowStyles, int totalAmountOfDataRows, IListSelectionStrings strings);
    }
}
