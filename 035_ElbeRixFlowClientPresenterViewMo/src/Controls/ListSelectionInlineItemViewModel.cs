/*
 * Backs a selectable item in an inline list selection, with texts, an optional colour and a
 * selected flag. Selection is stored in a backing field with two write paths. A write from the
 * view through IsSelected starts the presenter's toggle step. Initialize and UpdateSelectedness
 * write the field directly, so they never start a toggle, and only UpdateSelectedness raises the
 * IsSelected notification.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline;
    using ElbeRix.Flow.Client.Presenter.Values;
    using ElbeRix.Framework.Util;

    public class ListSelectionInlineItemViewModel
        : ControlViewModel
        , IListSelectionInlineItemView
    {
        private readonly IListSelectionInlineItemPresenter _presenter;
        /// <summary>
        /// Written directly by Initialize and UpdateSelectedness so that those paths do not start a
        /// toggle the way the property setter does.
        /// </summary>
        private bool _selected;

        public ListSelectionInlineItemViewModel(IListSelectionInlineItemPresenter presenter, Action<IControlPresenter> presenterGotFocus)
            : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;

            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public string LargeText { get; private set; }

        public string SmallText { get; private set; }

        public bool MakeItemStyleSpace { get; private set; }

        public IMaybe<ColorCode> Color { get; private set; }

        public bool IsSelected
        {
            get
            {
                return _selected;
            }
            // Each write starts the presenter's toggle before the value is stored, even when the
            // value equals the current one. The setter raises no notification itself.
            set
            {
                _presenter.OnToggle.Start();
                _selected = value;
            }
        }

        public void Initialize(string largeText, string smallText, bool isSelected, IMaybe<ColorCode> itemColor, bool showSpacer, bool makeItemStyleSpace)
        {
            LargeText = largeText;
            SmallText = smallText;
            MakeItemStyleSpace = makeItemStyleSpace;
            Color = itemColor;
            _selected = isSelected;
        }

        public void UpdateSelectedness(bool selected)
        {
            // Writes the field rather than the property, so that reporting the new state does not
            // start another toggle.
            _selected = selected;
            RaisePropertyChanged("IsSelected");
        }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
