/*
 * Wraps another image selection mutator so that each change also publishes affected item indexes,
 * and in single-select mode completes the control once an item is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection {
	internal class ObservableImageSelectionMutator : IImageSelectionMutator {
		private readonly Func<IEnumerable<int>> _getSelectedIndexes;
		private readonly bool _singleSelect;
		private readonly Action _completeControl;
		private readonly IImageSelectionMutator _inner;
		private readonly IPublisher<int> _itemSelectionChanged;

		public ObservableImageSelectionMutator(IImageSelectionMutator inner, IPublisher<int> itemSelectionChanged, Func<IEnumerable<int>> getSelectedIndexes, bool singleSelect, Action completeControl) {
			_inner = inner;
			_itemSelectionChanged = itemSelectionChanged;
			_getSelectedIndexes = getSelectedIndexes;
			_singleSelect = singleSelect;
			_completeControl = completeControl;
		}

		public void SetItemSelected(int index, bool selected) {
			// Taken before the inner call, so this list holds the old selection.
			var selectedIndexes = _getSelectedIndexes().ToList();
			_inner.SetItemSelected(index, selected);
			if (_singleSelect) {
				// Each previously selected index is published because the new choice may have
				// cleared it; e.g. old {3}, selecting 5 publishes 3, then 5.
				selectedIndexes.ForEach(_itemSelectionChanged.Publish);
			}
			if (selectedIndexes.Contains(index) != selected) {
				_itemSelectionChanged.Publish(index);
			}
			if (_singleSelect && selected) {
				_completeControl();
			}
		}
	}
}
