using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
	/// <summary>
	/// Placeholder view for unknown controls
	/// </summary>
	public class PlaceholderViewModel : ControlViewModel
	{
		/// <summary>
		/// (Base) presenter
		/// </summary>
		private readonly IControlPresenter _presenter;

		/// <summary>
		/// Constructs a new instance of <see cref="PlaceholderViewModel" />
		/// </summary>
		public PlaceholderViewModel(IControlPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
			=> _presenter = presenter;

		/// <summary>
		/// Display text
		/// </summary>
		public string Text => _presenter.GetType().Name.Replace("Presenter", "").Replace("View", "");

		/// <summary>
		/// Accept visitor
		/// </summary>
		public override T Accept<T>(IControlViewModelVisitor<T> visitor)
			=> visitor.Visit(this);
	}
}
