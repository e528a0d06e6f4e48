/*
 * Adapts the shared list querist to one row by forwarding every query with the fixed position
 * given at construction. One querist can therefore serve all rows, and values are read anew on
 * each call. HasRowStyles applies to the whole list and ignores the position.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Item
{
	public class ListPresentationItemBridge : IListPresentationItemQuerist
	{
		private readonly IListPresentationQuerist _querist;
		private readonly ListPresentationPosition _position;

		public ListPresentationItemBridge(IListPresentationQuerist querist, ListPresentationPosition position)
		{
			_querist = querist;
			_position = position;
		}

		public string LargeText()
		{
			return _querist.LargeTextOfRow(_position);
		}

		public string SmallText()
		{
			return _querist.SmallTextOfRow(_position);
		}

		public IMaybe<ColorCode> Color()
		{
			return _querist.ColorOfRow(_position);
		}

		public bool IsFirstItem()
		{
			return _querist.IsFirstItemOfCategory(_position);
		}

		public IMaybe<string> Hyperlink()
		{
			return _querist.Hyperlink(_position);
		}

		public bool HasRowStyles()
		{
			return _querist.HasRowStyles();
		}
	}
}
