/*
 * Backs a single entry of a presented list: a large and a small text, an optional colour style,
 * layout flags and a click command. The constructor wires clicks to the presenter's row-click
 * step, then enrols the view and starts initialization. Initialize fills every value at once and
 * ties clickability to whether the entry has a hyperlink.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using System.Windows.Input;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Item;
    using ElbeRix.Flow.Client.Presenter.Values;
    using ElbeRix.Framework.Util;

    public class ListPresentationItemViewModel
        : ControlViewModel
        , IListPresentationItemView
    {
        private readonly Cmd _clickCommand;

        public ListPresentationItemViewModel(IListPresentationItemPresenter presenter, Action<IControlPresenter> presenterGotFocus)
            : base(presenter, presenterGotFocus)
        {
            _clickCommand = new Cmd(() => presenter.OnRowClick.Start(), false);

            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        /// <summary>
        /// These defaults give bindings an absent style and empty texts before Initialize runs,
        /// instead of null values.
        /// </summary>
        public IMaybe<ColorCode> ItemStyle { get; private set; } = Actually.No<ColorCode>();

        public string SmallText { get; private set; } = String.Empty;

        public string LargeText { get; private set; } = String.Empty;

        public bool MakeItemStyleSpace { get; private set; }

        public bool HasHyperlink { get; private set; }

        public bool ShowSpacer { get; private set; }

        public ICommand ClickCommand => _clickCommand;

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public void Initialize(string largeText, string smallText, IMaybe<ColorCode> itemStyle, bool showSpacer, bool hasHyperlink, bool makeItemStyleSpace)
        {
            LargeText = largeText;
            SmallText = smallText;
            ItemStyle = itemStyle;
            ShowSpacer = showSpacer;
            HasHyperlink = hasHyperlink;
            MakeItemStyleSpace = makeItemStyleSpace;
            // The click command's enabled state follows the hyperlink flag. For example,
            // hasHyperlink false leaves the command disabled for plain entries.
            _clickCommand.Enabled = hasHyperlink;
        }
    }
}
