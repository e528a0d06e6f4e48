using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineErrand;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
	/// <summary>
	/// SubTaskInlineErrand view-model
	/// </summary>
	public class SubTaskInlineErrandViewModel : ControlViewModel, ISubTaskInlineErrandView
	{
		#region Fields

		/// <summary>
		/// Open cmd
		/// </summary>
		private readonly Cmd _onOpenCmd;

		/// <summary>
		/// Remove cmd
		/// </summary>
		private readonly Cmd _onRemoveCmd;

		#endregion Fields

		#region Constructor

		/// <summary>
		/// Constructs a new instance of <see cref="SubTaskInlineErrandViewModel"/>
		/// </summary>
		public SubTaskInlineErrandViewModel(ISubTaskInlineErrandPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
		{
			// Save context...
			_onOpenCmd = new Cmd(() => presenter.OnOpen.Start(), true);
			// Remove starts out disabled until Initialize checks whether the errand is removable.
			_onRemoveCmd = new Cmd(() => presenter.OnRemove.Start(), false);

			// Enroll and start...
			presenter.Enrol(this);
			// Enrol comes before start so that Initialize sets Errand on this view.
			presenter.OnInitialize.Start();
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Errand
		/// </summary>
		public Errand Errand { get; private set; }

		/// <summary>
		/// Open on press command
		/// </summary>
		public System.Windows.Input.ICommand OnOpen => _onOpenCmd;

		/// <summary>
		/// Remove on press command
		/// </summary>
		public System.Windows.Input.ICommand OnRemove => _onRemoveCmd;

		#endregion Properties

		/// <summary>
		/// Accept visitor
		/// </summary>
		public override T Accept<T>(IControlViewModelVisitor<T> visitor)
			=> visitor.Visit(this);

		/// <summary>
		/// Handle UI initialize
		/// </summary>
		public void Initialize(Errand errand)
		{
			// Set...
			Errand = errand;

			// Set flag...
			_onRemoveCmd.Enabled = Errand.IsRemovable();
		}
	}
}
