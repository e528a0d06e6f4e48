/*
 * Describes one row for the grouped list view. Each property forwards to the shared querist with
 * the row's position and is evaluated on every access, so the view sees current values; Position
 * is the value the list presenter's OnRowClick takes.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.List
{
	public class ListPresentationListRow
	{
		private readonly ListPresentationPosition _position;
		private readonly IListPresentationQuerist _querist;

		internal ListPresentationListRow(ListPresentationPosition position, IListPresentationQuerist querist)
		{
			_position = position;
			_querist = querist;
		}
		
		public string LargeText => _querist.LargeTextOfRow(_position);
		public string SmallText => _querist.SmallTextOfRow(_position);
		public IMaybe<ColorCode> Color => _querist.ColorOfRow(_position);
		public bool IsFirstItem => _querist.IsFirstItemOfCategory(_position);
		public IMaybe<string> Hyperlink => _querist.Hyperlink(_position);
		public bool HasRowStyles => _querist.HasRowStyles();
		public ListPresentationPosition Position => _position;
	}
}
