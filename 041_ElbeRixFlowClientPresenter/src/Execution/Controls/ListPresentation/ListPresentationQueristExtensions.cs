/*
 * Counts the entries of a grouped list. Each category contributes its number of positions, plus
 * one when it has a title, so an empty titled category still counts as one.
 */
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation
{
	public static class ListPresentationQueristExtensions
	{
		public static int TotalAmountOfRows(this IListPresentationQuerist querist)
		{
			return Enumerable.Range(0, querist.NumberOfCategories())
				.Select(c => querist.PositionsInCategory(c).Count() + 
				             (querist.TitleOfCategory(c).IsSome() ? 1 : 0))
				.Sum();
		}
	}
}
