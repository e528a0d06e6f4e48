/*
 * Describes a category header for the grouped list view; Text reads the title on each access and
 * returns an empty string when the category has no title.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.List
{
	public class ListPresentationListCategory
	{
		private readonly int _position;
		private readonly IListPresentationQuerist _querist;

		internal ListPresentationListCategory(int position, IListPresentationQuerist querist)
		{
			_position = position;
			_querist = querist;
		}

		public string Text => _querist.TitleOfCategory(_position).Match(t => t, () => string.Empty);
	}
}
