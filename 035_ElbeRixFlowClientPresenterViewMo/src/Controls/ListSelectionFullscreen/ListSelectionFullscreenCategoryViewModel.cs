/*
 * Collapsible category header for the fullscreen selection list. The collapse state is read
 * through a delegate on every IsCollapsed access, so it follows the current state without
 * rebuilding the entry. OnClick holds the action the list supplies for toggling the category.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionFullscreen
{
    public class ListSelectionFullscreenCategoryViewModel : ListSelectionFullscreenItemViewModel
    {
        private readonly Func<bool> _isCollapsed;

        public ListSelectionFullscreenCategoryViewModel(string title, Action onClick, Func<bool> isCollapsed)
        {
            Title = title;
            OnClick = onClick;
            _isCollapsed = isCollapsed;
        }

        public string Title { get; }
        public Action OnClick { get; }
        public bool IsCollapsed => _isCollapsed();

        public override bool IsCategory => true;
    }
}
