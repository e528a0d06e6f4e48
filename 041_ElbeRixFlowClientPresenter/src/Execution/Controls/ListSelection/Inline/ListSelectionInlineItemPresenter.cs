/*
 * Presents one inline row of a list selection. Initialize sends the texts, selection state, color
 * and flags to the view, and OnToggle changes the selection through the mutator. A subscription
 * posts the current selected state to the view whenever the selectness subscribable fires, and
 * scanned values go to the scan handler with this presenter.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;


namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline
{
	public class ListSelectionInlineItemPresenter : ControlPresenter<IListSelectionInlineItemView>,
		IListSelectionInlineItemPresenter
	{
		private readonly IControlCompletedListener _controlCompletedListener;
		private readonly Action<IControlPresenter, string> _handleScanned;
		private readonly IListSelectionInlineItemQuerist _querist;
		private readonly IListSelectionInlineItemMutator _mutator;

		public ListSelectionInlineItemPresenter(IListSelectionInlineItemQuerist querist,
			IListSelectionInlineItemMutator mutator,
			ISubscribable updateSelectnessSubscribable,
			IControlCompletedListener controlCompletedListener,
			Action<IControlPresenter, string> handleScanned)
		{
			_controlCompletedListener = controlCompletedListener;
			_handleScanned = handleScanned;
			_querist = querist;
			_mutator = mutator;

			OnToggle = new ActionStartableCommand(Toggle);
			// The lambda reads the querist when it fires, not when the subscription is made.
			updateSelectnessSubscribable.Subscribe(() =>
				View.Post(v => v.UpdateSelectedness(querist.IsSelected())));
		}

		public IStartableCommand OnToggle { get; }

		private void Toggle()
		{
			// Single selection always selects and then reports the control as completed.
			// Multi-selection flips the state without completing, so a selected row is deselected
			// and an unselected one is selected.
			if (!_querist.AllowMultiSelection() || !_querist.IsSelected())
			{
				_mutator.Select();
				if (!_querist.AllowMultiSelection()) _controlCompletedListener.ControlCompleted(this);
			}
			else
			{
				_mutator.Deselect();
			}
		}

		public override void Initialize(IListSelectionInlineItemView view)
		{
			view.Initialize(_querist.LargeText(), _querist.SmallText(), _querist.IsSelected(), _querist.Color(),
				!_querist.IsFirstItem(), _querist.HasRowStyles());
		}

		public override bool WantsScanningFocus => true;

		protected override void ReceiveScannedValue(string value)
		{
			_handleScanned(this, value);
		}

		public override string ToString()
		{
			return "Item: " + _querist.LargeText();
		}
	}
}
