using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.RecordField;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
	/// <summary>
	/// RecordField view-model
	/// </summary>
	public class RecordFieldViewModel : ControlViewModel, IRecordFieldView
	{
		#region Constructor

		/// <summary>
		/// Constructs a new instance of <see cref="RecordFieldViewModel"/>
		/// </summary>
		public RecordFieldViewModel(IRecordFieldPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
		{
			// Enroll and start...
			presenter.Enrol(this);
			// Enrol comes before start so that the presenter's Initialize call reaches this view.
			presenter.OnInitialize.Start();
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Prompt
		/// </summary>
		public string Prompt { get; private set; }

		/// <summary>
		/// Value
		/// </summary>
		public string Value { get; private set; }

		/// <summary>
		/// Use a big letter UI template
		/// </summary>
		public bool BigText { get; private set; }

		#endregion Properties

		/// <summary>
		/// Accept visitor
		/// </summary>
		public override T Accept<T>(IControlViewModelVisitor<T> visitor)
			=> visitor.Visit(this);

		/// <summary>
		/// Handle UI initialize
		/// </summary>
		void IRecordFieldView.Initialize(string prompt, string value, bool bigText, bool focusable)
		{
			// Set...
			Prompt = prompt;
			// No notification is raised at initialize time; later changes come through
			// UpdateValue.
			Value = value;
			// The focusable argument is ignored here.
			BigText = bigText;
		}

		/// <summary>
		/// Handle update
		/// </summary>
		void IRecordFieldView.UpdateValue(string value)
		{
			// Set...
			this.Value = value;

			// Notify changes...
			RaisePropertyChanged(nameof(Value));
		}
	}
}
