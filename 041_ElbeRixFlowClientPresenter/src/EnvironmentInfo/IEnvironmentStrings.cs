/*
 * Display texts for the about and environment-info screens, grouped into regions: version and help
 * headings, key-binding descriptions, and a set of custom labels. Every member is a read-only
 * string, so each implementation decides the wording.
 */
namespace ElbeRix.Flow.Client.Presenter.EnvironmentInfo
{
    public interface IEnvironmentStrings
    {
        string About { get; }
        string ServerInfo { get; }
        string ServerName { get; }
        string ServerAddress { get; }
        string ServerVersion { get; }
        string Version { get; }
        
        #region Environment Info View Text
        
        /// <summary>
        /// Headings for the version block and for the list of supported keys and user actions.
        /// </summary>
        string VersionInformationText { get; }
        
        string SupportedKeysAndUserActionsText { get; }
        
        #region Key Binds
        
        /// <summary>
        /// Home-screen key-binding texts, headed by HomeKeyBindsText.
        /// </summary>
        string HomeKeyBindsText { get; }
        string NavigateMenuUpText { get; }
        string NavigateMenuDownText { get; }
        string NavigateWorkflowLeftText { get; }
        string NavigateWorkflowRightText { get; }
        string OpenWorkflowContextualMenuText { get; }
        string ToggleSearchText { get; }
        string CloseHelpText { get; }
        string StartWorkflowText { get; }
        
        /// <summary>
        /// Inbox key-binding texts, headed by InboxKeyBinds.
        /// </summary>
        string InboxKeyBinds { get; }
        string SwitchFilterTabLeftText { get; }
        string SwitchFilterTabRightText { get; }
        string NavigateInboxItemsUpText { get; }
        string NavigateInboxItemsDownText { get; }
        string OpenSearchText { get; }
        string OpenCalendarText { get; }
        
        /// <summary>
        /// Key-binding texts headed by AppKeyBinds, covering controls such as lists, tables, dates,
        /// camera capture and file download.
        /// </summary>
        string AppKeyBinds { get; }
        string NavigateComponentsText { get; }
        string SelectItemInListText { get; }
        string MoveToDefaultNextStepText { get; }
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
        string ListSelectionTotalItemsText { get; }
        string GoToNextDateMonthText { get; }
        string GoToPreviousDateMonthText { get; }
        string CameraCaptureImageText { get; }
        string CameraRetakeImageText { get; }
        string FileNotImageText { get; }
        string DownloadFileText { get; }
        
        #endregion

        #endregion

        #region Custom Strings

        /// <summary>
        /// Labels outside the help text, for authentication progress, file handling and general
        /// actions such as add, browse, undo and exit.
        /// </summary>
        string AuthenticationProgressMessageText { get; }
        string Add { get; }
        string Browse { get; }
        string Undo { get; }
        string Exit { get; }
        string FileDropAreaText { get; }
        string InvalidImageText { get; }
        string NoDataAvailableText { get; }
        string UpdateMenuText { get; }

        #endregion
    }
}
