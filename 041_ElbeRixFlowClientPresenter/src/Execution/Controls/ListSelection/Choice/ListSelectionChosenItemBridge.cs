/*
 * Adapts the list selection querist to one chosen entry at a fixed position. Its text, its color
 * and the row-style flag for the whole list are read from the querist on each call.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Choice
{
	internal class ListSelectionChosenItemBridge : IListSelectionChosenItemQuerist, IListSelectionChosenItemMutator
	{
		public ListSelectionChosenItemBridge(IListSelectionQuerist querist,
			IListSelectionMutator mutator,
			ListSelectionPosition position,
			Action<ListSelectionPosition> deleteAction)
		{
			Querist = querist;
			Mutator = mutator;
			Position = position;
			DeleteAction = deleteAction;
		}

		public IListSelectionQuerist Querist { get; }
		public IListSelectionMutator Mutator { get; }
		public ListSelectionPosition Position { get; }
		public Action<ListSelectionPosition> DeleteAction { get; }

		public string Text()
		{
			return Querist.LargeTextOfRow(Position);
		}

		public IMaybe<ColorCode> Color()
		{
			return Querist.ColorOfRow(Position);
		}

		public bool HasRowStyles()
		{
			return Querist.HasRowStyles();
		}

		/// <summary>
		/// Deleting goes through the action supplied by the creator, which receives this entry's
		/// position; the bridge itself changes nothing.
		/// </summary>
		public void Delete()
		{
			DeleteAction(Position);
		}
	}
}
