/*
 * Narrows the list selection querist to what the disclosure button needs: the multi-selection
 * flag, the instance identifier, the selected positions and, for any given position, its large
 * text, small text and color. Each call forwards to the querist, so results reflect the current
 * selection.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Disclosure
{
	internal class ListSelectionDisclosureButtonBridge : IListSelectionDisclosureButtonQuerist
	{
		private readonly IListSelectionQuerist _querist;

		public ListSelectionDisclosureButtonBridge(IListSelectionQuerist querist)
		{
			_querist = querist;
		}

		public bool AllowMultiSelection()
		{
			return _querist.AllowMultiSelection();
		}

		public ListSelectionInstanceId InstanceIdentifier()
		{
			return _querist.InstanceIdentifier();
		}

		public string LargeTextOfPosition(ListSelectionPosition position)
		{
			return _querist.LargeTextOfRow(position);
		}

		public IEnumerable<ListSelectionPosition> SelectedPositions()
		{
			return _querist.SelectedPositions();
		}

		public string SmallTextOfPosition(ListSelectionPosition position)
		{
			return _querist.SmallTextOfRow(position);
		}

		public IMaybe<ColorCode> ColorOfPosition(ListSelectionPosition position)
		{
			return _querist.ColorOfRow(position);
		}
	}
}
