/*
 * Runs the page that lists a sub task's errands. Initialize posts the identity, or an empty Guid
 * when there is none, along with the title, the errands and whether adding is allowed. Opening and
 * adding ask the mutator to start or create an execution. After that, the page moves to the
 * execution view only if the querist then reports a job id. Removal asks for confirmation, removes
 * the errand by index and rebuilds the whole list.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList 
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using ElbeRix.Flow.Client.Presenter.Services;
	using ElbeRix.Flow.Client.Presenter.Shared;
	using ElbeRix.Framework.Util;
	using System;

	public class SubTaskErrandListPresenter : PagePresenter<ISubTaskErrandListView>, ISubTaskErrandListPresenter 
	{
		private readonly ISubTaskErrandListQuerist _querist;
		private readonly ISubTaskErrandListMutator _mutator;
		private readonly IUserStepStrings _userStepStrings;
		private readonly IErrorDispatcher _errorDispatcher;

		public SubTaskErrandListPresenter(
			ISubTaskErrandListQuerist querist,
			ISubTaskErrandListMutator mutator,
			IObservableLoadMask loadMask,
			IUserStepStrings userStepStrings,
			IErrorDispatcher errorDispatcher)
		{
			_querist = querist;
			_mutator = mutator;
			_userStepStrings = userStepStrings;
			_errorDispatcher = errorDispatcher;
			
			OnInitialize = new ActionStartableCommand(Initialize);
			// Opening and adding run inside the load mask, so the page shows loading while the
			// mutator works.
			OnOpenErrand = new UICommand<Errand>(OpenErrand).InLoadMask(loadMask);
			OnAddErrand = new UICommand(AddErrand).InLoadMask(loadMask);
			OnRemoveErrand = new ActionStartableCommand<IDialogViewer, Errand>(RemoveErrand);
		}

		public IStartableCommand OnInitialize { get; }
		public IStartableCommand<Errand> OnOpenErrand { get; }
		public IStartableCommand<IDialogViewer, Errand> OnRemoveErrand { get; }
		public IStartableCommand OnAddErrand { get; }

		private void Initialize()
		{
			View.Post(v => v.Initialize(_querist.Identity().Otherwise(Guid.Empty),
				_querist.Title(), CreateErrandList(), _querist.CanAddErrands()));
		}

		private async Task OpenErrand(Errand errand)
		{
			// Failures in Start go to the error dispatcher; whether to transition depends only on
			// the job id lookup that follows.
			await _mutator.Start(errand.Index()).RunBy(_errorDispatcher);
			if (_querist.JobIdOfStartedExecution(errand.Index()).TryGetValue(out var id))
			{
				View.Post(v => v.TransitionToExecutionView(id));
				// The start is confirmed only after the transition has been posted, and only when
				// a job id was found.
				await _mutator.ConfirmStarted(errand.Index());
			}	
		}

		private async Task AddErrand()
		{
			// The id generated here is the key used afterwards to look up the new execution's job
			// id.
			var id = Guid.NewGuid();
			await _mutator.CreateNew(id).RunBy(_errorDispatcher);
			_querist.JobIdOfCreatedExecution(id)
				.IfSome(sid => View.Post(v => v.TransitionToExecutionView(sid)));
		}

		private void RemoveErrand(IDialogViewer dialogViewer, Errand errand)
		{
			// For an errand that cannot be removed, no dialog is shown and nothing changes.
			if (errand.IsRemovable())
			{
				dialogViewer.ShowQuestionDialog(
					_userStepStrings.Remove,
					_userStepStrings.RemoveSubTaskItem,
					true,
					_userStepStrings.Yes,
					_userStepStrings.No,
					() => RemoveErrandAction(errand.Index()),
					() => { },
					true);
			}
		}

		/// <summary>
		/// After removal, the list is rebuilt from scratch so that each Errand gets an index from
		/// the current count.
		/// </summary>
		private async Task RemoveErrandAction(int index)
		{
			await _mutator.Remove(index);
			View.Post(v => v.UpdateErrands(CreateErrandList()));
		}

		private IReadOnlyList<Errand> CreateErrandList()
		{
			// Creates one Errand for each index from 0 to NumberOfErrands minus 1; a count of 0
			// gives an empty list.
			return Enumerable.Range(0, _querist.NumberOfErrands())
				.Select(i => new Errand(_querist, i))
				.ToList();
		}
	}

}
