using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
	/// <summary>
	/// Menu selection item
	/// </summary>
	public class MenuSelectionItemElement : IMenuSelectionItemIndex
	{
		/// <summary>
		/// Text and Index are fixed at construction, so an update replaces the whole element rather
		/// than editing it.
		/// </summary>
		public string Text { get; }
		public int Index { get; }

		public MenuSelectionItemElement(string text, int index)
		{
			Text = text;
			Index = index;
		}

		/// <summary>
		/// GetIndex returns the same value as Index and is the form the presenter side reads.
		/// </summary>
		public int GetIndex() { return Index; }
	}

	/// <summary>
	/// MenuSelectionList view-model
	/// </summary>
	public class MenuSelectionViewModel : ControlViewModel, IMenuSelectionView
	{
		#region Fields

		/// <summary>
		/// Select command
		/// </summary>
		private readonly Cmd<int> _selectCmd;

		/// <summary>
		/// Target complete command
		/// </summary>
		private readonly Cmd _completeCmd;

		/// <summary>
		/// OnSelectValue cmd
		/// </summary>
		private readonly Cmd<int> _onSelectedValue;

		/// <summary>
		/// Currently selected index
		/// </summary>
		private int _selectedIndex;

		#endregion Fields

		#region Constructor

		/// <summary>
		/// Constructs a new instance of <see cref="MenuSelectionViewModel"/>
		/// </summary>
		public MenuSelectionViewModel(IMenuSelectionPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
		{
			// Construct cmds...
			_selectCmd = new Cmd<int>(i => presenter.OnSelectedValue.Start(i), true);
			// All three commands are created enabled, and nothing in this class disables them
			// afterwards.
			_completeCmd = new Cmd(() => presenter.OnCompleted.Start(), true);
			// This does the same as the select command, but it is fired from the SelectedIndex
			// setter instead of from a bound command.
			_onSelectedValue = new Cmd<int>(i => presenter.OnSelectedValue.Start(i), true);

			// Enroll and start...
			presenter.Enrol(this);
			presenter.OnInitialize.Start();
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Available values
		/// </summary>
		public IReadOnlyList<MenuSelectionItemElement> Values { get; private set; }

		/// <summary>
		/// Selected index command
		/// </summary>
		public System.Windows.Input.ICommand SelectIndex => _selectCmd;

		/// <summary>
		/// Selected index
		/// </summary>
		public int SelectedIndex
		{
			// No range check happens on read; HasValidSelection is the guard for an index such as
			// -1.
			get => _selectedIndex;
			// Every write reaches the presenter, even when the value has not changed.
			set
			{
				// Save..,
				_selectedIndex = value;

				// Notify view...
				_onSelectedValue.Execute(value);
			}
		}

		/// <summary>
		/// List has a valid value
		/// </summary>
		public bool HasValidSelection => SelectedIndex >= 0 && SelectedIndex < Values.Count;

		/// <summary>
		/// Prompt text
		/// </summary>
		public string Prompt { get; private set; }

		/// <summary>
		/// Should take focus?
		/// </summary>
		public bool ShouldTakeFocus { get; private set; }

		/// <summary>
		/// Complete command
		/// </summary>
		public System.Windows.Input.ICommand CompleteCommand => _completeCmd;

		#endregion Properties

		/// <summary>
		/// Accept visitor
		/// </summary>
		public override T Accept<T>(IControlViewModelVisitor<T> visitor)
			=> visitor.Visit(this);

		/// <summary>
		/// Handle UI initialize
		/// </summary>
		void IMenuSelectionView.Initialize(string prompt, IReadOnlyList<string> values, int selectedIndex, IMenuSelectionStrings strings, bool takeFocus)
		{
			// Set...
			this.Prompt = prompt;
			// No change notifications are raised here, so these values have to be in place before
			// the view first binds.
			this.ShouldTakeFocus = takeFocus;
			// Each element records its position, so element i keeps Index i; for example,
			// ["A","B"] gives (A,0) and (B,1).
			this.Values = values.Select((v, i) => new MenuSelectionItemElement(v, i)).ToList();
			// The field is set directly so that the starting selection is not reported back to the
			// presenter as a user pick.
			_selectedIndex = selectedIndex;
		}

		/// <summary>
		/// Handle data update
		/// </summary>
		void IMenuSelectionView.Update(IReadOnlyList<string> values, int selectedIndex)
		{
			// Set...
			this.Values = values.Select((v, i) => new MenuSelectionItemElement(v, i)).ToList();
			// The field is written without the setter so that a presenter update does not loop
			// back through OnSelectedValue.
			_selectedIndex = selectedIndex;

			// Notify changes...
			RaisePropertyChanged(nameof(Values));
			// Values is announced first so that a view binding SelectedIndex can resolve the new
			// index against the new list.
			RaisePropertyChanged(nameof(SelectedIndex));
		}
	}
}
