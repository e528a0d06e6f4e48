namespace ElbeRix.Flow.Client.SharedWebComponents.Misc;

using System;

/// <summary>
/// A service to handle the focus of the cards in the HomeViewModel. Each IInboxViewModel has its own card.
/// The different view presenters (BlockedTaskViewPresenter, TaskViewPresenter, WorkflowsViewPresenter) have a card to display as well.
/// Every card has an id but only one of the cards is focussed at a time.
/// </summary>
public interface IHomeViewCardFocusState
{
    /// <summary>
    /// Changes the focus to the card with the given id.
    /// </summary>
    void ChangeCardFocus(int id);

    /// <summary>
    /// Gets the id of the focused card.
    /// </summary>
    int GetFocusedCardId();

    /// <summary>
    /// Sets the given action to the public onClick action.
    /// </summary>
    void ChangeOnClick(Action onClick);

    /// <summary>
    /// Notifies the card focus state whether the workflow selection is open.
    /// </summary>
    void ContextualMenuOpen(bool isOpen);

    /// <summary>
    /// Is the workflow menu open or not.
    /// </summary>
    bool IsContextualMenuOpen();

    /// <summary>
    /// The action to call when the card gets focus.
    /// </summary>
    Action GetOnClick();
}
