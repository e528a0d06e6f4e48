/*
 * Represents one item already chosen in a list selection, showing its text, an optional colour and
 * a spacing flag. The constructor wires the delete command to the presenter's delete step, then
 * enrols the view and starts initialization. Initialize stores the display values silently.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using System.Windows.Input;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Choice;
    using ElbeRix.Flow.Client.Presenter.Values;
    using ElbeRix.Framework.Util;

    public class ListSelectionChosenItemViewModel
        : ControlViewModel
        , IListSelectionChosenItemView
    {
        private readonly Cmd _deleteCmd;

        public ListSelectionChosenItemViewModel(IListSelectionChosenItemPresenter presenter, Action<IControlPresenter> presenterGotFocus)
            : base(presenter, presenterGotFocus)
        {
            // Delete goes to the presenter through Run, while initialization uses Start. This
            // class never changes the command's enabled state after construction.
            _deleteCmd = new Cmd(() => presenter.OnDelete.Run(), true);

            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        /// <summary>
        /// Set only by Initialize, together with ItemColor and Text.
        /// </summary>
        public bool MakeItemStyleSpace { get; private set; }

        public IMaybe<ColorCode> ItemColor { get; private set; }

        public string Text { get; private set; }

        public ICommand DeleteCommand
        {
            get { return _deleteCmd; }
        }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public void Initialize(string text, IMaybe<ColorCode> itemColor, bool makeItemStyleSpace)
        {
            Text = text;
            ItemColor = itemColor;
            MakeItemStyleSpace = makeItemStyleSpace;
        }
    }
}
