/*
 * Adapts the list selection querist and mutator to one inline row at a fixed position. Queries are
 * forwarded with that position, while Select and Deselect change the selection and then report the
 * position through the selectness-changed action.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;


namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline
{
	public class ListSelectionInlineItemBridge : IListSelectionInlineItemQuerist, IListSelectionInlineItemMutator
	{
		private readonly IListSelectionQuerist _querist;
		private readonly IListSelectionMutator _mutator;
		private readonly ListSelectionPosition _position;
		private readonly Action<ListSelectionPosition> _selectnessChangedAction;

		public ListSelectionInlineItemBridge(IListSelectionQuerist querist,
			IListSelectionMutator mutator,
			ListSelectionPosition position,
			Action<ListSelectionPosition> selectnessChangedAction)
		{
			_querist = querist;
			_mutator = mutator;
			_position = position;
			_selectnessChangedAction = selectnessChangedAction;
		}

		public ListSelectionPosition Position => _position;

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

		public bool IsSelected()
		{
			return _querist.IsSelected(_position);
		}

		/// <summary>
		/// AllowMultiSelection and HasRowStyles apply to the whole list and ignore the position.
		/// </summary>
		public bool AllowMultiSelection()
		{
			return _querist.AllowMultiSelection();
		}

		public bool IsFirstItem()
		{
			return _querist.IsFirstItemOfCategory(_position);
		}

		public bool HasRowStyles()
		{
			return _querist.HasRowStyles();
		}

		/// <summary>
		/// The mutator runs first so the action sees the new state; a callback that reads
		/// IsSelected for this position gets the value after the change.
		/// </summary>
		public void Select()
		{
			_mutator.Select(_position);
			_selectnessChangedAction.Invoke(_position);
		}

		public void Deselect()
		{
			_mutator.Deselect(_position);
			_selectnessChangedAction.Invoke(_position);
		}
	}
}
