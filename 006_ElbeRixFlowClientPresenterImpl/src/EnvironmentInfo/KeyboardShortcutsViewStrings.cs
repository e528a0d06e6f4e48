/*
 * Supplies the labels for a keyboard shortcuts and version information view by forwarding each
 * property to the same-named member of Translations.
 */
using ElbeRix.Flow.Client.Presenter.EnvironmentInfo;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.EnvironmentInfo;

/// <summary>
/// Each property is expression-bodied, so it reads translations on every access instead of storing
/// a copy when the object is built.
/// </summary>
public class KeyboardShortcutsViewStrings(Translations translations) : IKeyboardShortcutsViewStrings
{
    /// <summary>
    /// These five hold version information text and general words such as OrLowerCase.
    /// </summary>
    public string VersionInformationText => translations.VersionInformationText;
    public string FlowScriptVersion => translations.FlowScriptVersion;
    public string Version => translations.Version;
    public string KeyboardShortcuts => translations.KeyboardShortcuts;
    public string OrLowerCase => translations.OrLowerCase;

    /// <summary>
    /// Each blank-line group starts with a group name, here ApplicationPackages, followed by the
    /// action texts listed under it.
    /// </summary>
    public string ApplicationPackages => translations.ApplicationPackages;
    public string NavigateApplicationLeftText => translations.NavigateApplicationLeftText;
    public string NavigateApplicationRightText => translations.NavigateApplicationRightText;
    public string OpenWorkflowContextualMenuText => translations.OpenWorkflowContextualMenuText;
    public string ToggleSearchText => translations.ToggleSearchText;
    public string StartWorkflowText => translations.StartWorkflowText;

    /// <summary>
    /// Inbox group: its name plus navigation, search and calendar texts.
    /// </summary>
    public string Inboxes => translations.Inboxes;
    public string NavigateInboxItemsUpText => translations.NavigateInboxItemsUpText;
    public string NavigateInboxItemsDownText => translations.NavigateInboxItemsDownText;
    public string OpenSearchText => translations.OpenSearchText;
    public string OpenCalendarText => translations.OpenCalendarText;

    /// <summary>
    /// Applications group, the largest, covering component and list navigation, table paging,
    /// workflow pause and exit, dialogs and dates.
    /// </summary>
    public string Applications => translations.Applications;
    public string NavigateComponentsText => translations.NavigateComponentsText;
    public string SelectItemInListText => translations.SelectItemInListText;
    public string MoveToDefaultNextStepText => translations.MoveToDefaultNextStepText;
    public string NavigateItemsInListsText => translations.NavigateItemsInListsText;
    public string NavigateNextTablePageText => translations.NavigateNextTablePageText;
    public string NavigatePreviousTablePageText => translations.NavigatePreviousTablePageText;
    /// <summary>
    /// ToggleSearchTable has no Text suffix, unlike its neighbours, but maps the same way to the
    /// member of the same name.
    /// </summary>
    public string ToggleSearchTable => translations.ToggleSearchTable;
    public string SelectAndExecuteText => translations.SelectAndExecuteText;
    public string PauseWorkflowText => translations.PauseWorkflowText;
    public string ExitWorkflowText => translations.ExitWorkflowText;
    public string CloseDialogText => translations.CloseDialogText;
    public string DisplayDateText => translations.DisplayDateText;
    public string GoToPreviousControlText => translations.GoToPreviousControlText;

    /// <summary>
    /// Key names, with ControlKey and ControlKeyShort as separate long and short labels.
    /// </summary>
    public string ControlKey => translations.ControlKey;
    public string ControlKeyShort => translations.ControlKeyShort;
    public string ShiftKey => translations.ShiftKey;
    public string TabKey => translations.TabKey;
    public string AltKey => translations.AltKey;
    public string EscKey => translations.EscKey;
    public string EnterKey => translations.EnterKey;
    public string SpaceBarKey => translations.SpaceBarKey;
}
