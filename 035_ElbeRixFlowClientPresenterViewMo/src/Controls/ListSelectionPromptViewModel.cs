using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Prompt;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
	/// <summary>
	/// ListSelectionPrompt view-model
	/// </summary>
	public class ListSelectionPromptViewModel : ControlViewModel, IListSelectionPromptView
	{
		#region Fields

		/// <summary>
		/// List selection presenter
		/// </summary>
		private readonly IListSelectionPromptPresenter _presenter;

		/// <summary>
		/// Search filter text
		/// </summary>
		private string _filter = string.Empty;

		#endregion Fields

		#region Constructor

		/// <summary>
		/// Constructs a new instance of <see cref="ListSelectionPromptViewModel"/>
		/// </summary>
		public ListSelectionPromptViewModel(IListSelectionPromptPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
		{
			// Save for later...
			_presenter = presenter;

			// Enroll and start...
			_presenter.Enrol(this);
			// Enrol comes before the start so that a presenter calling back into Initialize during
			// OnInitialize already finds this view registered.
			_presenter.OnInitialize.Start();
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// User prompt
		/// </summary>
		public string Text { get; private set; }

		/// <summary>
		/// Is the selection searchable?
		/// </summary>
		public bool Searchable { get; private set; }

		/// <summary>
		/// Current search filter
		/// </summary>
		public string Filter
		{
			// The getter returns the local copy, so a read never waits on the presenter.
			get => _filter;
			set
			{
				// The equality check keeps a binding from sending the same filter to the presenter
				// twice.
				if (_filter != value)
				{
					// Update field...
					_filter = value;

					// Notify takers...
					_presenter.OnChangeFilter.Start(value);
				}
			}
		}

		#endregion Properties

		/// <summary>
		/// Accept visitor
		/// </summary>
		public override T Accept<T>(IControlViewModelVisitor<T> visitor)
			=> visitor.Visit(this);

		/// <summary>
		/// Handle UI initialize
		/// </summary>
		public void Initialize(string text, bool searchable, string filter, bool canUseCameraScanner)
		{
			// Set values...
			Text = text;
			Searchable = searchable;
			// Writing the field instead of the property keeps the presenter's own start-up value
			// from being echoed back to it as a user change.
			_filter = filter;
		}

		/// <summary>
		/// Handle data update
		/// </summary>
		public void UpdateFilter(string value)
		{
			// Update the filter...
			if (_filter != value)
			{
				// Only the field changes here, so a filter pushed by the presenter is not sent
				// back to it as a new change.
				_filter = value;
				RaisePropertyChanged(nameof(Filter));
			}
		}
	}
}
