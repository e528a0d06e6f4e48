/*
 * Queries for a read-only list grouped into categories. Categories are indexed by int and rows by
 * ListPresentationPosition; ToPosition converts an index and a group into a position, and each
 * position yields large and small texts, an IMaybe colour, an IMaybe hyperlink and a
 * first-in-category flag.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation
{
    public interface IListPresentationQuerist
    {
        string Prompt();
        IMaybe<string> TitleOfCategory(int index);
        int NumberOfCategories();
        IEnumerable<ListPresentationPosition> PositionsInCategory(int index);
        string LargeTextOfRow(ListPresentationPosition position);
        string SmallTextOfRow(ListPresentationPosition position);
        IMaybe<ColorCode> ColorOfRow(ListPresentationPosition position);
        ListPresentationPosition ToPosition(int index, int group);
        bool IsFirstItemOfCategory(ListPresentationPosition position);
        IMaybe<string> Hyperlink(ListPresentationPosition position);
        bool HasRowStyles();
        /// <summary>
        /// A row total separate from NumberOfCategories, matching the totalAmountOfDataRows
        /// parameter of IListPresentationListView.Initialize.
        /// </summary>
        int TotalAmountOfDataRows();
    }
}
