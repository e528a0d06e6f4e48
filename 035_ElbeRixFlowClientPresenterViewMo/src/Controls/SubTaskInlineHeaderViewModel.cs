using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineHeader;
using ElbeRix.Flow.Client.Presenter.Values;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
	/// <summary>
	/// SubTaskInlineHeader view-model
	/// </summary>
	public class SubTaskInlineHeaderViewModel : ControlViewModel, ISubTaskInlineHeaderView
	{
		#region Constructor

		/// <summary>
		/// Constructs a new instance of <see cref="SubTaskInlineHeaderViewModel"/>
		/// </summary>
		public SubTaskInlineHeaderViewModel(ISubTaskInlineHeaderPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
		{
			// Enroll and start...
			presenter.Enrol(this);
			// Enrol comes before start so that the values from Initialize land on this instance.
			presenter.OnInitialize.Start();
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Pills
		/// </summary>
		public IReadOnlyCollection<string> Pills { get; private set; }

		/// <summary>
		/// Theme color
		/// </summary>
		public ColorCode ThemeColorCode { get; private set; }

		/// <summary>
		/// Icon
		/// </summary>
		public string Icon { get; private set; }

		/// <summary>
		/// Headline
		/// </summary>
		public string Title { get; private set; }

		#endregion Properties

		/// <summary>
		/// Accept visitor
		/// </summary>
		public override T Accept<T>(IControlViewModelVisitor<T> visitor)
			=> visitor.Visit(this);

		/// <summary>
		/// Handle UI initialize
		/// </summary>
		public void Initialize(string title, string icon, ColorCode themeColorCode, IReadOnlyCollection<string> pills)
		{
			// Set...
			Title = title;
			// These values are set without notifications, so they are read only at first binding.
			Icon = icon;
			ThemeColorCode = themeColorCode;
			// The collection is kept by reference.
			Pills = pills;
		}
	}
}
