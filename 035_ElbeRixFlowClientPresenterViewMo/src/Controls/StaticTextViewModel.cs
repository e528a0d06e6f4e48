using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.StaticText;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
	/// <summary>
	/// StaticText view-model
	/// </summary>
	public class StaticTextViewModel : ControlViewModel, IStaticTextView
	{
		#region Constructor

		/// <summary>
		/// Constructs a new instance of <see cref="StaticTextViewModel"/>
		/// </summary>
		public StaticTextViewModel(IStaticTextPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
		{
			// Enroll and start...
			presenter.Enrol(this);
			// Enrol comes before start so that Initialize sets Text on this instance.
			presenter.OnInitialize.Start();
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Text
		/// </summary>
		public string Text { get; private set; }

		#endregion Properties

		/// <summary>
		/// Accept visitor
		/// </summary>
		public override T Accept<T>(IControlViewModelVisitor<T> visitor)
			=> visitor.Visit(this);

		/// <summary>
		/// Handle UI initialize
		/// </summary>
		void IStaticTextView.Initialize(string value, bool focusable)
			=> Text = value;
	}
}
