/*
 * Selectable row in the fullscreen selection list whose selection state is kept outside it.
 * IsSelected is read through a delegate on each access, and the row stores only its display data
 * and a select action.
 */
using System;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionFullscreen
{
    public class ListSelectionFullscreenRowViewModel : ListSelectionFullscreenItemViewModel
    {
        private readonly Action _selectAction;
        private readonly Func<bool> _isSelected;

        public ListSelectionFullscreenRowViewModel(string largeText, string smallText, IMaybe<ColorCode> color, Func<bool> isSelected, bool isFirstInCategory, Action selectAction)
        {
            LargeText = largeText;
            SmallText = smallText;
            Color = color;
            IsFirstInCategory = isFirstInCategory;
            _isSelected = isSelected;
            _selectAction = selectAction;
        }

        public string LargeText { get; }
        public string SmallText { get; }
        public IMaybe<ColorCode> Color { get; }
        public bool IsFirstInCategory { get; }

        public bool IsSelected
        {
            get => _isSelected();
            // The assigned value is ignored. Any set invokes the select action, which
            // ListSelectionListViewModel wires to toggle the row in the presenter, so assigning
            // false still runs the toggle.
            set => _selectAction?.Invoke();
        }

        public override bool IsCategory => false;
    }
}
