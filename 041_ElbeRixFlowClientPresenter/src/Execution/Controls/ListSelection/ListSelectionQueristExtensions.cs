/*
 * Counts rows as the list shows them: each category contributes its items plus one title row if it
 * has a title. For example, a titled category with 4 of 10 items visible and an untitled one with
 * 3 items give 8 visible rows and 14 total.
 */
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection
{
    public static class ListSelectionQueristExtensions
    {
        public static int CurrentVisibleAmountOfRows(this IListSelectionQuerist querist)
        {
            return querist
                .Categories()
                .Select(c => querist.PositionsInCategory(c).Count() + (querist.TitleOfCategory(c).IsSome() ? 1 : 0))
                .Sum();
        }

        public static int TotalAmountOfRows(this IListSelectionQuerist querist)
        {
            return querist
                .Categories()
                .Select(c => querist.GetTotalAmountOfItemsInCategory(c) + (querist.TitleOfCategory(c).IsSome() ? 1 : 0))
                .Sum();
        }
    }
}
