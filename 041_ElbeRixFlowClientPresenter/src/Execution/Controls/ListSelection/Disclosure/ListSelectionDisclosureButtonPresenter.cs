/*
 * Presents the button that opens a list selection. Its label shows the selected entry in single
 * selection, or the selection hint otherwise. A click hands the instance identifier and the list
 * presenter to the show-list action, and scanned values go to the scan handler together with this
 * presenter.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using static ElbeRix.Framework.Util.Actually;
using static ElbeRix.Framework.Util.MaybeExtensions;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Disclosure
{
	internal class ListSelectionDisclosureButtonPresenter :
		ControlPresenter<IListSelectionDisclosureButtonView>, IListSelectionDisclosureButtonPresenter
	{
		private readonly IListSelectionDisclosureButtonQuerist _querist;
		private readonly IListSelectionStrings _strings;
		private readonly IListSelectionListPresenter _listPresenter;
		private readonly Action<ListSelectionInstanceId, IListSelectionListPresenter> _showListAction;
		private readonly Action<IControlPresenter, string> _handleScanned;

		public ListSelectionDisclosureButtonPresenter(IListSelectionDisclosureButtonQuerist querist,
			IListSelectionStrings strings,
			IListSelectionListPresenter listPresenter,
			Action<ListSelectionInstanceId, IListSelectionListPresenter> showListAction,
			Action<IControlPresenter, string> handleScanned)
		{
			_querist = querist;
			_strings = strings;
			_listPresenter = listPresenter;
			_showListAction = showListAction;
			_handleScanned = handleScanned;

			OnClicked = new ActionStartableCommand(Clicked);
		}

		public IStartableCommand OnClicked { get; }

		public override void Initialize(IListSelectionDisclosureButtonView view)
		{
			// The hint appears with multi-selection or when nothing is selected. Otherwise the
			// first selected position supplies the large text, small text and color; for example,
			// single selection with one row chosen shows that row's texts.
			if(_querist.AllowMultiSelection() || !_querist.SelectedPositions().Any())
				view.Initialize(_strings.SelectionHint, No<string>(), No<ColorCode>());
			else
			{
				var position = _querist.SelectedPositions().First();
				view.Initialize(
					_querist.LargeTextOfPosition(position),
					_querist.SmallTextOfPosition(position).ToSome(),
					_querist.ColorOfPosition(position));
			}
		}

		public override bool WantsScanningFocus => true;

		/// <summary>
		/// Passing this presenter tells the handler which control received the scan.
		/// </summary>
		protected override void ReceiveScannedValue(string value)
		{
			_handleScanned(this, value);
		}

		private void Clicked()
		{
			_showListAction(_querist.InstanceIdentifier(), _listPresenter);
		}
	}
}
