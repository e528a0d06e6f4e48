/*
 * Exposes a grouped list as a read-only sequence of controls built on demand. For each category in
 * index order it yields a category control if the category has a title, then one item control per
 * position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.List
{
	public class ListPresentationItemCollection<T> : IReadOnlyCollection<T>
	{
		private readonly IListPresentationQuerist _querist;
		private readonly Func<int, T> _getCategoryControl;
		private readonly Func<ListPresentationPosition, T> _getItemControl;

		public ListPresentationItemCollection(IListPresentationQuerist querist,
			Func<int, T> getCategoryControl,
			Func<ListPresentationPosition, T> getItemControl)
		{
			_querist = querist;
			_getCategoryControl = getCategoryControl;
			_getItemControl = getItemControl;

			// Count is fixed here from TotalAmountOfRows, which counts the same titled headers and
			// positions that GetControls yields; for example, a titled category with 3 rows and an
			// untitled one with 2 give 6.
			Count = _querist.TotalAmountOfRows();
		}

		public int Count { get; }

		public IEnumerator<T> GetEnumerator()
		{
			return GetControls().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetControls().GetEnumerator();
		}

		private IEnumerable<T> GetControls()
		{
			foreach (var index in Enumerable.Range(0, _querist.NumberOfCategories()))
			{
				if(_querist.TitleOfCategory(index).IsSome())
					yield return _getCategoryControl(index);

				foreach (var position in _querist.PositionsInCategory(index))
					yield return _getItemControl(position);
			}
		}
	}
}
