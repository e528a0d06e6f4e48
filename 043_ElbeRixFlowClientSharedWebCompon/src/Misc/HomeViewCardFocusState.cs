/*
 * Plain holder for home-view card focus: the focused card id, that card's click action and whether
 * its contextual menu is open. Setters store values without checks.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Misc
{
    public class HomeViewCardFocusState : IHomeViewCardFocusState
    {
        /// <summary>
        /// Stays at -1 until ChangeCardFocus is first called.
        /// </summary>
        private int _focusedWorkflowCardId = -1;
        /// <summary>
        /// Null until ChangeOnClick is called, so callers of GetOnClick must handle null.
        /// </summary>
        private Action? _focusedWorkflowOnClick;
        private bool _isContextualMenuOpen;


        public void ChangeCardFocus(int id)
        {
            _focusedWorkflowCardId = id;
        }

        public void ChangeOnClick(Action onClick)
        {
            _focusedWorkflowOnClick = onClick;
        }

        public void ContextualMenuOpen(bool isOpen)
        {
            _isContextualMenuOpen = isOpen;
        }

        public int GetFocusedCardId()
        {
            return _focusedWorkflowCardId;
        }

        public Action? GetOnClick()
        {
            return _focusedWorkflowOnClick;
        }

        public bool IsContextualMenuOpen()
        {
            return _isContextualMenuOpen;
        }
    }
}
