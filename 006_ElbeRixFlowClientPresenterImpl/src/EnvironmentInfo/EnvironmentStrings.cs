/*
 * Exposes UI texts for the environment views by forwarding each property to the Translations
 * member of the same name. Nothing is copied or cached: every getter reads the Translations
 * instance again on each access, so callers always see whatever that object returns at that
 * moment.
 */
using ElbeRix.Flow.Client.Presenter.EnvironmentInfo;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.EnvironmentInfo
{
    public class EnvironmentStrings : IEnvironmentStrings
    {
        /// <summary>
        /// The only source for every string in this class; it is set once in the constructor and
        /// never replaced.
        /// </summary>
        private readonly Translations _translations;

        /// <summary>
        /// The argument is stored as given with no null check, so a null only shows up as a
        /// NullReferenceException when a property is first read.
        /// </summary>
        public EnvironmentStrings(Translations translations)
        {
            _translations = translations;
        }

        /// <summary>
        /// Like every property below, this returns the Translations value unchanged, with no
        /// fallback, trimming or formatting.
        /// </summary>
        public string CameraCaptureImageText => _translations.CameraCaptureImageText;

        public string CameraRetakeImageText => _translations.CameraRetakeImageText;

        public string FileNotImageText => _translations.FileNotImageText;

        public string DownloadFileText => _translations.DownloadFileText;

        public string AuthenticationProgressMessageText => _translations.AuthenticationProgressMessageText;

        /// <summary>
        /// These short names (Add, Browse, Undo, Exit) map to Translations members with the same
        /// short names, not to Text-suffixed ones.
        /// </summary>
        public string Add => _translations.Add;

        public string Browse => _translations.Browse;

        public string Undo => _translations.Undo;

        public string Exit => _translations.Exit;

        public string FileDropAreaText => _translations.FileDropAreaText;

        public string InvalidImageText => _translations.InvalidImageText;

        public string NoDataAvailableText => _translations.NoDataAvailableText;

        public string UpdateMenuText => _translations.UpdateMenuText;

        public string VersionInformationText => _translations.VersionInformationText;

        public string SupportedKeysAndUserActionsText => _translations.SupportedKeysAndUserActionsText;

        public string About => _translations.About;

        public string ServerInfo => _translations.ServerInfo;

        public string ServerName => _translations.ServerName;

        public string ServerAddress => _translations.ServerAddress;

        public string ServerVersion => _translations.ServerVersion;

        public string Version => _translations.Version;

        /// <summary>
        /// Names are kept exactly as on Translations, including those without a Text suffix such as
        /// InboxKeyBinds, AppKeyBinds and ToggleSearchTable, so renaming a member there breaks this
        /// class at compile time until it is renamed here too.
        /// </summary>
        public string HomeKeyBindsText => _translations.HomeKeyBindsText;

        public string NavigateMenuUpText => _translations.NavigateMenuUpText;

        public string NavigateMenuDownText => _translations.NavigateMenuDownText;

        public string NavigateWorkflowLeftText => _translations.NavigateWorkflowLeftText;

        public string NavigateWorkflowRightText => _translations.NavigateWorkflowRightText;

        public string OpenWorkflowContextualMenuText => _translations.OpenWorkflowContextualMenuText;

        public string ToggleSearchText => _translations.ToggleSearchText;

        public string CloseHelpText => _translations.CloseHelpText;

        public string StartWorkflowText => _translations.StartWorkflowText;

        public string InboxKeyBinds => _translations.InboxKeyBinds;

        public string SwitchFilterTabLeftText => _translations.SwitchFilterTabLeftText;

        public string SwitchFilterTabRightText => _translations.SwitchFilterTabRightText;

        public string NavigateInboxItemsUpText => _translations.NavigateInboxItemsUpText;

        public string NavigateInboxItemsDownText => _translations.NavigateInboxItemsDownText;

        public string OpenSearchText => _translations.OpenSearchText;

        public string OpenCalendarText => _translations.OpenCalendarText;

        public string AppKeyBinds => _translations.AppKeyBinds;

        public string NavigateComponentsText => _translations.NavigateComponentsText;

        public string SelectItemInListText => _translations.SelectItemInListText;

        public string MoveToDefaultNextStepText => _translations.MoveToDefaultNextStepText;

        public string NavigateItemsInListsText => _translations.NavigateItemsInListsText;

        public string NavigateNextTablePageText => _translations.NavigateNextTablePageText;

        public string NavigatePreviousTablePageText => _translations.NavigatePreviousTablePageText;

        public string ToggleSearchTable => _translations.ToggleSearchTable;

        public string SelectAndExecuteText => _translations.SelectAndExecuteText;

        public string PauseWorkflowText => _translations.PauseWorkflowText;

        public string ExitWorkflowText => _translations.ExitWorkflowText;

        public string CloseDialogText => _translations.CloseDialogText;

        public string DisplayDateText => _translations.DisplayDateText;

        public string GoToPreviousControlText => _translations.GoToPreviousControlText;

        public string ListSelectionTotalItemsText => _translations.ListSelectionTotalItemsText;

        public string GoToNextDateMonthText => _translations.GoToNextDateMonthText;

        /// <summary>
        /// Because the class implements IEnvironmentStrings, any member added to that interface
        /// needs another forwarding property like these or the class stops compiling.
        /// </summary>
        public string GoToPreviousDateMonthText => _translations.GoToPreviousDateMonthText;
    }
}
