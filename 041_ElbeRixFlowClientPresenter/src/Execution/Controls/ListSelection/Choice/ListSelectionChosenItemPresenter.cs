/*
 * Presents one chosen entry of a list selection. Initialize sends its text, color and row-style
 * flag to the view, and OnDelete forwards to the mutator's Delete.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Choice
{
	public class ListSelectionChosenItemPresenter : ControlPresenter<IListSelectionChosenItemView>,
		IListSelectionChosenItemPresenter
	{
		public ListSelectionChosenItemPresenter(IListSelectionChosenItemQuerist querist,
			IListSelectionChosenItemMutator mutator)
		{
			Querist = querist;
			Mutator = mutator;

			OnDelete = new ActionStartableCommand(Delete);
		}

		public IStartableCommand OnDelete { get; }

		public IListSelectionChosenItemQuerist Querist { get; }
		public IListSelectionChosenItemMutator Mutator { get; }

		public override void Initialize(IListSelectionChosenItemView view)
		{
			view.Initialize(Querist.Text(), Querist.Color(), Querist.HasRowStyles());
		}

		private void Delete()
		{
			Mutator.Delete();
		}
	}
}
