using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.Item;
using ElbeRix.Flow.Client.Presenter.Values;
using System;
using System.Collections.Generic;


namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
	/// <summary>
	/// SubTaskListItem view-model
	/// </summary>
	public class SubTaskListItemViewModel : ControlViewModel, ISubTaskListItemView
	{
		#region Fields

		/// <summary>
		/// Presenter
		/// </summary>
		private readonly ISubTaskListItemPresenter _presenter;

		/// <summary>
		/// On open cmd
		/// </summary>
		private readonly Cmd _onOpenCmd;

		/// <summary>
		/// On refresh cmd
		/// </summary>
		private readonly Cmd _refreshCommand;

		#endregion Fields

		#region Constructor

		/// <summary>
		/// Constructs a new instance of <see cref="SubTaskListItemViewModel"/>
		/// </summary>
		public SubTaskListItemViewModel(ISubTaskListItemPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
		{
			// Save context...
			_presenter = presenter;
			// Open starts out disabled; Initialize enables it only when the item is enabled.
			_onOpenCmd = new Cmd(() => presenter.OnOpen.Start(), false);
			// Refresh is always enabled and is independent of IsEnabled.
			_refreshCommand = new Cmd(Refresh, true);

			// Enroll and start...
			presenter.Enrol(this);
			// Enrol comes before start so that Initialize can set the command flags.
			presenter.OnInitialize.Start();
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Theme color
		/// </summary>
		public ColorCode ThemeColorCode { get; private set; }

		/// <summary>
		/// Pills
		/// </summary>
		public IReadOnlyCollection<string> Pills { get; private set; }

		/// <summary>
		/// Is enabled?
		/// </summary>
		public bool IsEnabled { get; private set; }

		/// <summary>
		/// Icon
		/// </summary>
		public string Icon { get; private set; }

		/// <summary>
		/// Headline
		/// </summary>
		public string Title { get; private set; }

		/// <summary>
		/// Identity
		/// </summary>
		public Guid Identity { get; private set; }

		/// <summary>
		/// Open on press command
		/// </summary>
		public System.Windows.Input.ICommand OnOpen => _onOpenCmd;

		/// <summary>
		/// Refresh command
		/// </summary>
		public System.Windows.Input.ICommand RefreshCommand => _refreshCommand;
		#endregion Properties

		/// <summary>
		/// Accept visitor
		/// </summary>
		public override T Accept<T>(IControlViewModelVisitor<T> visitor)
			=> visitor.Visit(this);

		/// <summary>
		/// Handle UI initialize
		/// </summary>
		public void Initialize(string title, string icon, bool isEnabled, IReadOnlyCollection<string> pills, ColorCode themeColorCode, Guid identity)
		{
			// Set...
			Title = title;
			// No notifications are raised here; only Pills can change later, through
			// UpdateErrandCount.
			Icon = icon;
			IsEnabled = isEnabled;
			Pills = pills;
			ThemeColorCode = themeColorCode;
			// Identity is kept only for the view; the commands do not use it.
			Identity = identity;

			// Set flag...
			_onOpenCmd.Enabled = IsEnabled;
		}

		/// <summary>
		/// Handle update
		/// </summary>
		public void UpdateErrandCount(IReadOnlyCollection<string> pills)
		{
			// Set...
			Pills = pills;

			// Notify changes...
			RaisePropertyChanged(nameof(Pills));
		}

		/// <summary>
		/// Refresh errands list
		/// </summary>
		private void Refresh()
			=> _presenter.OnRefreshSubtasks.Start();
	}
}
