/*
 * Localized texts for a page showing version information and keyboard shortcuts: section headings,
 * shortcut descriptions for application packages, inboxes, applications, lists and tables, and
 * workflow actions, and the key names shown with them.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.EnvironmentInfo;

public interface IKeyboardShortcutsViewStrings : IStrings
{
    string VersionInformationText { get; }
    string FlowScriptVersion { get; }
    string Version { get; }

    string KeyboardShortcuts { get; }
    string OrLowerCase { get; }

    string ApplicationPackages { get; }
    string NavigateApplicationLeftText { get; }
    string NavigateApplicationRightText { get; }
    string OpenWorkflowContextualMenuText { get; }
    string ToggleSearchText { get; }
    string StartWorkflowText { get; }

    string Inboxes { get; }
    string NavigateInboxItemsUpText { get; }
    string NavigateInboxItemsDownText { get; }
    string OpenSearchText { get; }
    string OpenCalendarText { get; }

    string Applications { get; }
    string NavigateComponentsText { get; }
    string SelectItemInListText { get; }
    string MoveToDefaultNextStepText { get; }

    /// <summary>
    /// Texts for list and table navigation, including table paging and toggling table search.
    /// </summary>
    string NavigateItemsInListsText { get; }
    string NavigateNextTablePageText { get; }
    string NavigatePreviousTablePageText { get; }
    string ToggleSearchTable { get; }

    string SelectAndExecuteText { get; }
    string PauseWorkflowText { get; }
    string ExitWorkflowText { get; }
    string CloseDialogText { get; }
    string DisplayDateText { get; }
    string GoToPreviousControlText { get; }

    /// <summary>
    /// Names of keyboard keys; ControlKeyShort is a second, shorter label for the control key.
    /// </summary>
    string ControlKey { get; }
    string ControlKeyShort { get; }
    string ShiftKey { get; }
    string TabKey { get; }
    string AltKey { get; }
    string EscKey { get; }
    string EnterKey { get; }
    string SpaceBarKey { get; }
}
