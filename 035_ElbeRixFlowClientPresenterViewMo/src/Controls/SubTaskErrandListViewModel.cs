using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Presenter.Shared;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
	/// <summary>
	/// SubTaskErrandList view-model
	/// </summary>
	public class SubTaskErrandListViewModel : ViewModel, ISubTaskErrandListView
	{
		#region Events

		/// <summary>
		/// Transitioned to execution view
		/// </summary>
		public event EventHandler<TransitionedToExecutionViewEventArgs> TransitionedToExecution;

		#endregion Events

		#region Fields

		/// <summary>
		/// On open command
		/// </summary>
		private readonly Cmd<Errand> _onOpenCmd;

		/// <summary>
		/// On add command
		/// </summary>
		private readonly Cmd _onAddCmd;

		/// <summary>
		/// On remove command
		/// </summary>
		private readonly Cmd<(IDialogViewer viewer, Errand errand)> _onRemoveCmd;

		#endregion Fields

		/// <summary>
		/// Constructs a new instance of <see cref="SubTaskErrandListViewModel"/>
		/// </summary>
		public SubTaskErrandListViewModel(ISubTaskErrandListPresenter presenter)
		{
			// Save context...
			_onOpenCmd = new Cmd<Errand>(errand => presenter.OnOpenErrand.Start(errand), true);
			// Add starts out disabled and stays that way until Initialize enables it from canAdd.
			_onAddCmd = new Cmd(() => presenter.OnAddErrand.Start(), false);
			// The viewer and the errand are passed together as one tuple, because the command
			// takes a single parameter.
			_onRemoveCmd = new Cmd<(IDialogViewer viewer, Errand errand)>(pair => presenter.OnRemoveErrand.Start(pair.viewer, pair.errand), true);

			// Enroll and start...
			presenter.Enrol(this);
			// Enrol comes before start so that Initialize arrives on this view.
			presenter.OnInitialize.Start();
		}

		#region Properties

		/// <summary>
		/// Identity
		/// </summary>
		public Guid Identity { get; private set; }

		/// <summary>
		/// Represents the errands attached to the journey
		/// </summary>
		public IReadOnlyList<Errand> Errands { get; private set; }

		/// <summary>
		/// Title
		/// </summary>
		public string Title { get; private set; }

		/// <summary>
		/// Open on press command
		/// </summary>
		public System.Windows.Input.ICommand OnOpen => _onOpenCmd;

		/// <summary>
		/// Add on press command
		/// </summary>
		public System.Windows.Input.ICommand OnAdd => _onAddCmd;

		/// <summary>
		/// Remove on press command
		/// </summary>
		public System.Windows.Input.ICommand OnRemove => _onRemoveCmd;

		#endregion Properties

		/// <summary>
		/// Handle UI initialize
		/// </summary>
		public void Initialize(Guid identity, string title, IReadOnlyList<Execution.Controls.SubTask.ErrandList.Errand> errands, bool canAdd)
		{
			// Set...
			Identity = identity;
			// No notifications are raised here; only UpdateErrands announces later changes to the
			// list.
			Title = title;
			// The list is kept by reference and is not copied.
			Errands = errands;

			// Enable/disable the add command...
			_onAddCmd.Enabled = canAdd;
		}

		/// <summary>
		/// Errands available
		/// </summary>
		public void UpdateErrands(IReadOnlyList<Errand> errands)
		{
			// Save...
			Errands = errands;

			// Notify...
			RaisePropertyChanged(nameof(Errands));
		}

		/// <summary>
		/// Transition to the execution view for a given job
		/// </summary>
		/// <param name="jobId">Id of the job to show.</param>
		public void TransitionToExecutionView(Guid jobId)
			=> TransitionedToExecution?.Invoke(this, new TransitionedToExecutionViewEventArgs(jobId, default(Guid)));
	}
}
