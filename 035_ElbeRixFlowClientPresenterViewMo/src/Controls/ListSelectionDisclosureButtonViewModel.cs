namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using System.Windows.Input;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Disclosure;
    using ElbeRix.Flow.Client.Presenter.Values;
    using ElbeRix.Framework.Util;

    /// <summary>
    /// Backs a button that opens a list selection and shows its text, an optional detail text and
    /// an optional colour. Clicks start the presenter's clicked step. Initialize and Update assign
    /// the same three values in the same way. Initialize stays silent, while Update then raises a
    /// change notification. Both are explicit interface members, so only callers holding the view
    /// interface can reach them.
    /// </summary>
    public class ListSelectionDisclosureButtonViewModel
        : ControlViewModel
        , IListSelectionDisclosureButtonView
    {
        private readonly Cmd _clickCommand;

        public ListSelectionDisclosureButtonViewModel(IListSelectionDisclosureButtonPresenter presenter, Action<IControlPresenter> presenterGotFocus)
            : base(presenter, presenterGotFocus)
        {
            _clickCommand = new Cmd(() => presenter.OnClicked.Start(), true);

            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public string Text { get; private set; }

        public string DetailText { get; private set; }

        public IMaybe<ColorCode> ItemColor { get; private set; }

        public ICommand ClickCommand
        {
            get { return _clickCommand; }
        }

        void IListSelectionDisclosureButtonView.Initialize(string text, IMaybe<string> detailText, IMaybe<ColorCode> itemColor)
        {
            Text = text;
            // An absent detail text becomes null, so the binding can test for null instead of
            // unwrapping a maybe.
            DetailText = detailText.Otherwise(() => null);
            ItemColor = itemColor;
        }

        void IListSelectionDisclosureButtonView.Update(string text, IMaybe<string> detailText, IMaybe<ColorCode> itemColor)
        {
            Text = text;
            // Uses the same rule as Initialize, so an absent detail text again turns into null.
            DetailText = detailText.Otherwise(() => null);
            ItemColor = itemColor;
            
            RaisePropertyChanged("ListSelectionDisclosureButtonViewModel");
        }
    }
}
