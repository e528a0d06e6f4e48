/*
 * Provides localized UI text and formatted server-failure messages, each resolved by key through
 * the inherited GetString. Plain text properties pass a fixed key literal. Failure messages go
 * through one Get method per FlowServerFailureReason, which calls GenerateMessage to build the key
 * "FlowServerFailureReason.<member>" and fill the looked-up template with string.Format. Both
 * constructors build a dictionary from reason to those Get methods, so a caller holding only a
 * reason value can fetch the matching formatter through the indexer and invoke it with string
 * arguments. A template that cannot be formatted with the given arguments surfaces as a wrapped
 * Exception that names the template and the arguments.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ElbeRix.Flow.Communication.Failures;
namespace ElbeRix.Flow.Strings
{
   /// <summary>
   /// Adds typed accessors over the key lookup that TranslationsBase provides. The class stores no
   /// text of its own, so every value is whatever GetString returns for the key at the moment of
   /// the call.
   /// </summary>
   public class Translations : TranslationsBase
   {
      /// <summary>
      /// Maps a failure reason to a formatter that takes string arguments. The Get methods declare
      /// params object[], yet they convert to Func&lt;string[], string&gt; because a string[] is
      /// accepted where an object[] is expected. The array a caller passes to Invoke therefore
      /// arrives as the method's args reference. The dictionary is filled only in
      /// InitFuncDictionary and is read only through the indexer.
      /// </summary>
      Dictionary<FlowServerFailureReason, Func<string[], string>> FuncDictionary {
         get; set;
      }
	
      /// <summary>
      /// Looks up the formatter for a reason and returns null instead of throwing when the reason
      /// has no entry, so callers must null-check before invoking. For example,
      /// this[FlowServerFailureReason.DeviceBlocked] yields the delegate for GetDeviceBlocked, and
      /// invoking it with new[] { "tablet" } returns the DeviceBlocked template with "tablet" in
      /// place of {0}. The setter is private, so outside code can only read entries.
      /// </summary>
      public Func<string[], string> this[FlowServerFailureReason reason]
      {
         // ContainsKey guards the lookup because Dictionary's own indexer throws
         // KeyNotFoundException for a missing key.
         get { return this.FuncDictionary.ContainsKey (reason) ? this.FuncDictionary [reason] : null; }
         private set {}
      }

	   /// <summary>
	   /// The base constructor runs first with the document and language code, and only then is the
	   /// dictionary created and filled. InitFuncDictionary must come after the allocation, since
	   /// it writes into FuncDictionary and would throw NullReferenceException while the property
	   /// is still unset.
	   /// </summary>
	   public Translations (XDocument document, string languageCode) : base (document, languageCode)
      {
         FuncDictionary = new Dictionary<FlowServerFailureReason, Func<string[], string>>();

         FuncDictionary = new Dictionary<FlowServerFailureReason, Func<string[], string>>();

         // The method groups registered here are bound to this instance, so every stored delegate
         // formats through this object's GetString and its loaded language.
         InitFuncDictionary();
      }

      /// <summary>
      /// C# calls TranslationsBase's parameterless constructor implicitly before this body runs.
      /// The dictionary setup matches the document-based constructor, so both construction paths
      /// expose the same set of reasons through the indexer.
      /// </summary>
      public Translations()
      {
         FuncDictionary = new Dictionary<FlowServerFailureReason, Func<string[], string>>();

         FuncDictionary = new Dictionary<FlowServerFailureReason, Func<string[], string>>();

         InitFuncDictionary();
      }

      /// <summary>
      /// Registers one formatter per reason listed below, 40 entries in all. Assigning through the
      /// dictionary indexer replaces an existing value instead of throwing on a duplicate key, so a
      /// reason listed twice would keep the later method. Any enum member not listed here makes the
      /// public indexer return null rather than a message.
      /// </summary>
      void InitFuncDictionary()
      {
         // Each pairing must use the method whose body passes the same reason to GenerateMessage.
         // A mismatched pair would still compile but would show another reason's text.
         FuncDictionary[FlowServerFailureReason.ServerCrush] = GetServerCrush;
         FuncDictionary[FlowServerFailureReason.ServerUnavailable] = GetServerUnavailable;
         FuncDictionary[FlowServerFailureReason.InvalidUserNameOrPassword] = GetInvalidUserNameOrPassword;
         FuncDictionary[FlowServerFailureReason.AccessDenied] = GetAccessDenied;
         FuncDictionary[FlowServerFailureReason.InactiveSitting] = GetInactiveSitting;
         FuncDictionary[FlowServerFailureReason.InvalidSitting] = GetInvalidSitting;
         FuncDictionary[FlowServerFailureReason.InvalidServerLicense] = GetInvalidServerLicense;
         FuncDictionary[FlowServerFailureReason.InvalidExternalCredentials] = GetInvalidExternalCredentials;
         FuncDictionary[FlowServerFailureReason.ConnectorError] = GetConnectorError;
         FuncDictionary[FlowServerFailureReason.ExecutionAlreadyPickedUp] = GetExecutionAlreadyPickedUp;
         FuncDictionary[FlowServerFailureReason.ExecutionAlreadyFinished] = GetExecutionAlreadyFinished;
         FuncDictionary[FlowServerFailureReason.NotReadyToJoin] = GetNotReadyToJoin;
         FuncDictionary[FlowServerFailureReason.NotCommittedVersionAlreadyExist] = GetNotCommittedVersionAlreadyExist;
         FuncDictionary[FlowServerFailureReason.UnableToWorkWithOtherUserVersion] = GetUnableToWorkWithOtherUserVersion;
         FuncDictionary[FlowServerFailureReason.UnableToModifyCommittedVersion] = GetUnableToModifyCommittedVersion;
         FuncDictionary[FlowServerFailureReason.UnableToWorkWithTakenVersion] = GetUnableToWorkWithTakenVersion;
         FuncDictionary[FlowServerFailureReason.EmptyVersionSource] = GetEmptyVersionSource;
         FuncDictionary[FlowServerFailureReason.UnableToFindVersionSource] = GetUnableToFindVersionSource;
         FuncDictionary[FlowServerFailureReason.InvalidStateForVersionSource] = GetInvalidStateForVersionSource;
         FuncDictionary[FlowServerFailureReason.EmptyFlowPassword] = GetEmptyFlowPassword;
         FuncDictionary[FlowServerFailureReason.UserNotActive] = GetUserNotActive;
         FuncDictionary[FlowServerFailureReason.UnableToSaveDataModifiedBySomeoneElse] = GetUnableToSaveDataModifiedBySomeoneElse;
         FuncDictionary[FlowServerFailureReason.InvalidAuthenticatorToken] = GetInvalidAuthenticatorToken;
         FuncDictionary[FlowServerFailureReason.InvalidClientType] = GetInvalidClientType;
         FuncDictionary[FlowServerFailureReason.InvalidProcessIdSettings] = GetInvalidProcessIdSettings;
         FuncDictionary[FlowServerFailureReason.InvalidProcessIdTemplate] = GetInvalidProcessIdTemplate;
         FuncDictionary[FlowServerFailureReason.DeviceNotYetApproved] = GetDeviceNotYetApproved;
         FuncDictionary[FlowServerFailureReason.DeviceBlocked] = GetDeviceBlocked;
         FuncDictionary[FlowServerFailureReason.UnableToDeleteDefaultTheme] = GetUnableToDeleteDefaultTheme;
         FuncDictionary[FlowServerFailureReason.UnableToDeleteActiveTheme] = GetUnableToDeleteActiveTheme;
         FuncDictionary[FlowServerFailureReason.UnableToChangeDefaultTheme] = GetUnableToChangeDefaultTheme;
         FuncDictionary[FlowServerFailureReason.UnableToActivateTheme] = GetUnableToActivateTheme;
         FuncDictionary[FlowServerFailureReason.ApplicationPackageAlreadyDeleted] = GetApplicationPackageAlreadyDeleted;
         FuncDictionary[FlowServerFailureReason.ApplicationPackageFolderAlreadyDeleted] = GetApplicationPackageFolderAlreadyDeleted;
         FuncDictionary[FlowServerFailureReason.NoApplicationPackagesExist] = GetNoApplicationPackagesExist;
         FuncDictionary[FlowServerFailureReason.NoApplicationPackageForFolderIdentifier] = GetNoApplicationPackageForFolderIdentifier;
         FuncDictionary[FlowServerFailureReason.WorkflowDoesntExist] = GetWorkflowDoesntExist;
         FuncDictionary[FlowServerFailureReason.ApplicationPackageDoesNotExist] = GetApplicationPackageDoesNotExist;
         FuncDictionary[FlowServerFailureReason.WrongApplicationPackageUnlockKey] = GetWrongApplicationPackageUnlockKey;
         FuncDictionary[FlowServerFailureReason.NoFoldersInDatabase] = GetNoFoldersInDatabase;
      }

      
      /// <summary>
      /// Each text property fetches its value on every read by passing GetString a key literal
      /// equal to the property name. Renaming a property leaves its key untouched, and the literal
      /// has to match the key GetString looks up, character for character.
      /// </summary>
      public string Error {get { return GetString("Error"); } }

      public string GenericNetworkError {get { return GetString("GenericNetworkError"); } }
      
      public string Next {get { return GetString("Next"); } }
      
      public string Previous {get { return GetString("Previous"); } }
      
      public string Dismiss {get { return GetString("Dismiss"); } }
      
      public string PasswordRequired {get { return GetString("PasswordRequired"); } }
      
      public string Search {get { return GetString("Search"); } }
      
      public string Upload {get { return GetString("Upload"); } }
      
      public string Retry {get { return GetString("Retry"); } }
      
      public string WorkflowHasBeenRemoved {get { return GetString("WorkflowHasBeenRemoved"); } }
      
      public string WorkflowDesignError {get { return GetString("WorkflowDesignError"); } }
      
      public string QuitOrPause {get { return GetString("QuitOrPause"); } }
      
      public string QuitOrPauseLong {get { return GetString("QuitOrPauseLong"); } }
      
      public string Quit {get { return GetString("Quit"); } }
      
      public string QuitWorkflow {get { return GetString("QuitWorkflow"); } }
      
      public string Pause {get { return GetString("Pause"); } }
      
      public string Online {get { return GetString("Online"); } }
      
      public string Offline {get { return GetString("Offline"); } }
      
      public string History {get { return GetString("History"); } }
      
      public string Back {get { return GetString("Back"); } }
      
      public string HandedOver {get { return GetString("HandedOver"); } }
      
      public string UserStepSouvenir {get { return GetString("UserStepSouvenir"); } }
      
      public string TakeBackSitting {get { return GetString("TakeBackSitting"); } }
      
      public string Logout {get { return GetString("Logout"); } }
      
      public string LogIn {get { return GetString("LogIn"); } }
      
      public string UserId {get { return GetString("UserId"); } }
      
      public string Or {get { return GetString("Or"); } }
      
      public string ExecutionRemovedOrArchived {get { return GetString("ExecutionRemovedOrArchived"); } }
      
      public string HomeViewTitle {get { return GetString("HomeViewTitle"); } }
      
      public string ExitWorkflow {get { return GetString("ExitWorkflow"); } }
      
      public string NoDescription {get { return GetString("NoDescription"); } }
      
      public string GoBack {get { return GetString("GoBack"); } }
      
      public string Yes {get { return GetString("Yes"); } }
      
      public string No {get { return GetString("No"); } }
      
      public string Remove {get { return GetString("Remove"); } }
      
      public string Working {get { return GetString("Working"); } }
      
      public string Done {get { return GetString("Done"); } }
      
      public string RemoveExecution {get { return GetString("RemoveExecution"); } }
      
      public string Password {get { return GetString("Password"); } }
      
      public string Flow6Login {get { return GetString("Flow6Login"); } }
      
      public string WaitingForUsers {get { return GetString("WaitingForUsers"); } }
      
      public string PendingTasksCompleted {get { return GetString("PendingTasksCompleted"); } }
      
      public string Refresh {get { return GetString("Refresh"); } }
      
      public string RefreshExecutions {get { return GetString("RefreshExecutions"); } }
      
      public string ReloadMenu {get { return GetString("ReloadMenu"); } }
      
      public string Details {get { return GetString("Details"); } }
      
      public string From {get { return GetString("From"); } }
      
      public string Today {get { return GetString("Today"); } }
      
      public string Yesterday {get { return GetString("Yesterday"); } }
      
      /// <summary>
      /// Text properties return the stored string as is and apply no formatting, unlike the failure
      /// messages, so any placeholder in the entry is left for the caller to fill.
      /// </summary>
      public string DaysAgo {get { return GetString("DaysAgo"); } }
      
      public string ConfirmLanguageChange {get { return GetString("ConfirmLanguageChange"); } }
      
      public string Cancel {get { return GetString("Cancel"); } }
      
      public string LogOutAndIn {get { return GetString("LogOutAndIn"); } }
      
      public string ErrorSavingLanguage {get { return GetString("ErrorSavingLanguage"); } }
      
      public string ServerIsTooNew {get { return GetString("ServerIsTooNew"); } }
      
      public string Workflows {get { return GetString("Workflows"); } }
      
      public string CouldNotDownload {get { return GetString("CouldNotDownload"); } }
      
      public string PleaseSync {get { return GetString("PleaseSync"); } }
      
      public string OfflineDataExpired {get { return GetString("OfflineDataExpired"); } }
      
      public string OfflineDataExpiredDescrition {get { return GetString("OfflineDataExpiredDescrition"); } }
      
      public string OfflineDataMissing {get { return GetString("OfflineDataMissing"); } }
      
      public string Waiting {get { return GetString("Waiting"); } }
      
      public string Sent {get { return GetString("Sent"); } }
      
      public string ErrorSeeDetails {get { return GetString("ErrorSeeDetails"); } }
      
      public string Delete {get { return GetString("Delete"); } }
      
      public string TryAgain {get { return GetString("TryAgain"); } }
      
      public string AskForHelp {get { return GetString("AskForHelp"); } }
      
      public string Preferences {get { return GetString("Preferences"); } }
      
      public string MyOfflineData {get { return GetString("MyOfflineData"); } }
      
      public string MyWork {get { return GetString("MyWork"); } }
      
      public string NoApplicationsInstalledToOpenThisFileType {get { return GetString("NoApplicationsInstalledToOpenThisFileType"); } }
      
      public string OK {get { return GetString("OK"); } }
      
      public string DoYouWantToDelete {get { return GetString("DoYouWantToDelete"); } }
      
      public string ChooseFileOrTakePicture {get { return GetString("ChooseFileOrTakePicture"); } }
      
      public string Choose {get { return GetString("Choose"); } }
      
      public string ChooseFile {get { return GetString("ChooseFile"); } }
      
      public string TakePicture {get { return GetString("TakePicture"); } }
      
      public string UpploadNew {get { return GetString("UpploadNew"); } }
      
      public string OfflineData {get { return GetString("OfflineData"); } }
      
      public string SsoLogin {get { return GetString("SsoLogin"); } }
      
      public string MsalLogin { get { return GetString("MsalLogin"); } }
      
      public string OrNotCaps {get { return GetString("OrNotCaps"); } }
      
      public string LoginText {get { return GetString("LoginText"); } }
      
      public string NotSupportedControl {get { return GetString("NotSupportedControl"); } }
      
      public string Close {get { return GetString("Close"); } }
      
      public string OpenInImageApp {get { return GetString("OpenInImageApp"); } }
      
      public string NoMenus {get { return GetString("NoMenus"); } }
      
      public string Reload {get { return GetString("Reload"); } }
      
      public string Settings {get { return GetString("Settings"); } }
      
      public string Language {get { return GetString("Language"); } }
      
      public string AutoLoadWorkflow {get { return GetString("AutoLoadWorkflow"); } }
      
      public string LanguageSettings {get { return GetString("LanguageSettings"); } }
      
      public string WorkflowSettings {get { return GetString("WorkflowSettings"); } }
      
      public string SelectionHint {get { return GetString("SelectionHint"); } }
      
      public string Selected {get { return GetString("Selected"); } }
      
      public string Options {get { return GetString("Options"); } }
      
      public string NoMatches {get { return GetString("NoMatches"); } }
      
      public string AddRow {get { return GetString("AddRow"); } }
      
      public string ShouldUpdateAutomatically {get { return GetString("ShouldUpdateAutomatically"); } }
      
      public string PromptOfflineDataRefresh {get { return GetString("PromptOfflineDataRefresh"); } }
      
      public string OfflineDataInUse {get { return GetString("OfflineDataInUse"); } }
      
      public string WorfkowsIsInProgress {get { return GetString("WorfkowsIsInProgress"); } }
      
      public string InvalidNumber {get { return GetString("InvalidNumber"); } }
      
      public string Big {get { return GetString("Big"); } }
      
      public string Small {get { return GetString("Small"); } }
      
      public string Hide {get { return GetString("Hide"); } }
      
      public string ConfirmLogout {get { return GetString("ConfirmLogout"); } }
      
      public string OfflineDataWillBeRemoved {get { return GetString("OfflineDataWillBeRemoved"); } }
      
      public string Of {get { return GetString("Of"); } }
      
      public string DeleteRow {get { return GetString("DeleteRow"); } }
      
      public string ConfirmDeleteRow {get { return GetString("ConfirmDeleteRow"); } }
      
      public string ShouldUpdateAutomaticallyShort {get { return GetString("ShouldUpdateAutomaticallyShort"); } }
      
      public string PromptOfflineDataRefreshShort {get { return GetString("PromptOfflineDataRefreshShort"); } }
      
      public string Help {get { return GetString("Help"); } }
      
      public string HoneywellSettings {get { return GetString("HoneywellSettings"); } }
      
      public string LogOut {get { return GetString("LogOut"); } }
      
      public string TakeOrChoosePicture {get { return GetString("TakeOrChoosePicture"); } }
      
      public string Camera {get { return GetString("Camera"); } }
      
      public string Library {get { return GetString("Library"); } }
      
      public string Uncategorized {get { return GetString("Uncategorized"); } }
      
      public string Inbox {get { return GetString("Inbox"); } }
      
      public string RemoveSubtaskItem {get { return GetString("RemoveSubtaskItem"); } }
      
      public string Flash {get { return GetString("Flash"); } }
      
      public string NoDataToShow {get { return GetString("NoDataToShow"); } }
      
      public string About {get { return GetString("About"); } }
      
      public string User {get { return GetString("User"); } }
      
      public string ActiveServer {get { return GetString("ActiveServer"); } }
      
      public string NoItemSelected {get { return GetString("NoItemSelected"); } }
      
      public string UploadOrUseCamera {get { return GetString("UploadOrUseCamera"); } }
      
      public string SelectImage {get { return GetString("SelectImage"); } }
      
      public string UseCamera {get { return GetString("UseCamera"); } }
      
      public string ShowDetails {get { return GetString("ShowDetails"); } }
      
      public string HideDetails {get { return GetString("HideDetails"); } }
      
      public string WindowsClient {get { return GetString("WindowsClient"); } }
      
      public string Month {get { return GetString("Month"); } }
      
      public string Day {get { return GetString("Day"); } }
      
      public string Week {get { return GetString("Week"); } }
      
      public string WorkWeek {get { return GetString("WorkWeek"); } }
      
      public string Timeline {get { return GetString("Timeline"); } }
      
      public string TimelineWeek {get { return GetString("TimelineWeek"); } }
      
      public string TimelineMonth {get { return GetString("TimelineMonth"); } }
      
      public string Version {get { return GetString("Version"); } }
      
      public string AllRightsReserved {get { return GetString("AllRightsReserved"); } }
      
      public string PlusNew {get { return GetString("PlusNew"); } }
      
      public string TheRequiredVersionZebraEMDKService {get { return GetString("TheRequiredVersionZebraEMDKService"); } }
      
      public string YourInstalledVersionZebraEMDKService {get { return GetString("YourInstalledVersionZebraEMDKService"); } }
      
      public string ZebraMightHaveLimitedFunctionality {get { return GetString("ZebraMightHaveLimitedFunctionality"); } }
      
      public string ClearUserSettings {get { return GetString("ClearUserSettings"); } }
      
      public string YearsMode {get { return GetString("YearsMode"); } }
      
      public string MonthsMode {get { return GetString("MonthsMode"); } }
      
      public string DaysMode {get { return GetString("DaysMode"); } }
      
      public string WeeksMode {get { return GetString("WeeksMode"); } }
      
      public string DayMode {get { return GetString("DayMode"); } }
      
      public string WeekMode {get { return GetString("WeekMode"); } }
      
      public string Unassigned {get { return GetString("Unassigned"); } }
      
      public string NoMatchingKey {get { return GetString("NoMatchingKey"); } }
      
      public string NoMatchingRowFound { get { return GetString("NoMatchingRowFound"); } }
      
      public string MoreThanOneRowForValue {get { return GetString("MoreThanOneRowForValue"); } }
      
      public string TurnOffAutoReload {get { return GetString("TurnOffAutoReload"); } }
      
      public string TurnOffAutoReloadDescription {get { return GetString("TurnOffAutoReloadDescription"); } }
      
      public string TurnOff {get { return GetString("TurnOff"); } }
      
      public string KeepSetting {get { return GetString("KeepSetting"); } }
      
      public string Login {get { return GetString("Login"); } }
      
      public string LoginAzure {get { return GetString("LoginAzure"); } }
      
      public string LoginDomain {get { return GetString("LoginDomain"); } }
      
      public string LoginFlowUser {get { return GetString("LoginFlowUser"); } }
      
      public string OfflineAutoReloadQuestionDescription {get { return GetString("OfflineAutoReloadQuestionDescription"); } }
      
      public string OfflineWorkflows {get { return GetString("OfflineWorkflows"); } }
      
      public string OpenSettings {get { return GetString("OpenSettings"); } }
      
      public string UploadImageSize {get { return GetString("UploadImageSize"); } }
      
      public string SelectAll {get { return GetString("SelectAll"); } }
      
      public string DeselectAll {get { return GetString("DeselectAll"); } }
      
      public string EnableAutoReload {get { return GetString("EnableAutoReload"); } }
      
      public string AutoReloadDisabled {get { return GetString("AutoReloadDisabled"); } }
      
      public string Last {get { return GetString("Last"); } }
      
      public string First {get { return GetString("First"); } }
      
      public string NoContent {get { return GetString("NoContent"); } }
      
      public string NoFileTypeFound {get { return GetString("NoFileTypeFound"); } }
      
      public string View {get { return GetString("View"); } }
      
      public string SearchInDocumentTitle {get { return GetString("SearchInDocumentTitle"); } }
      
      public string SearchFor { get { return GetString("SearchFor"); } }
      
      public string Edit {get { return GetString("Edit"); } }
      
      public string Save {get { return GetString("Save"); } }
      
      public string AddComment { get { return GetString("AddComment"); } }
      
      public string ShowMore { get { return GetString("ShowMore"); } }
      
      public string ShowMoreComments {get { return GetString("ShowMoreComments"); } }
      
      public string ShowLessComments {get { return GetString("ShowLessComments"); } }

      public string Export {get { return GetString("Export"); } }

      public string ExportMethodQuestion {get { return GetString("ExportMethodQuestion"); } }
      
      public string Full {get { return GetString("Full"); } }
      
      public string CurrentPage {get { return GetString("CurrentPage"); } }

      public string UserNotAdSynced {get { return GetString("UserNotAdSynced"); } }

      public string AdSyncWarning {get { return GetString("AdSyncWarning"); } }

      public string DeviceSettings {get { return GetString("DeviceSettings"); } }

      public string KeyboardCompatibility {get { return GetString("KeyboardCompatibility"); } }

      public string ResizePopupPre {get { return GetString("ResizePopupPre"); } }

      public string ResizePopupPost {get { return GetString("ResizePopupPost"); } }

      public string KeyboardCompatibilityDesc {get { return GetString("KeyboardCompatibilityDesc"); } }

      public string HelpRequestPlaceholder {get { return GetString("HelpRequestPlaceholder"); } }

      public string HelpRequestHeader {get { return GetString("HelpRequestHeader"); } }

      public string HelpRequestSuccessMessage {get { return GetString("HelpRequestSuccessMessage"); } }

      public string SizeSmall {get { return GetString("SizeSmall"); } }

      public string SizeMedium {get { return GetString("SizeMedium"); } }

      public string SizeLarge {get { return GetString("SizeLarge"); } }

      public string SizeActualSize {get { return GetString("SizeActualSize"); } }

      public string SizeSelect {get { return GetString("SizeSelect"); } }

      public string TargetImageSize {get { return GetString("TargetImageSize"); } }

      public string UserDefinedSize {get { return GetString("UserDefinedSize"); } }

      public string HelpRequestTaken {get { return GetString("HelpRequestTaken"); } }

      public string HelpRequestError {get { return GetString("HelpRequestError"); } }

      public string HelpRequestSentBack {get { return GetString("HelpRequestSentBack"); } }

      public string HelpRequestWaitingForResponse {get { return GetString("HelpRequestWaitingForResponse"); } }

      public string HelpRequestInProgress {get { return GetString("HelpRequestInProgress"); } }

      public string HelpRequestSentBackStatus {get { return GetString("HelpRequestSentBackStatus"); } }

      public string HelpRequestRetriedWithErrors {get { return GetString("HelpRequestRetriedWithErrors"); } }

      public string HelpRequestCancelled {get { return GetString("HelpRequestCancelled"); } }

      public string Response {get { return GetString("Response"); } }

      public string CorruptedPicture {get { return GetString("CorruptedPicture"); } }

      public string DeleteOfflineTransactionHeader {get { return GetString("DeleteOfflineTransactionHeader"); } }

      public string DeleteOfflineTransactionMessage {get { return GetString("DeleteOfflineTransactionMessage"); } }

      public string NoTransactionName {get { return GetString("NoTransactionName"); } }

		public string Date { get { return GetString("Date"); } }

		public string Calendar { get { return GetString("Calendar"); } }

		public string Favs { get { return GetString("Favs"); } }

		public string Prio { get { return GetString("Prio"); } }

		public string Disconnect { get { return GetString("Disconnect"); } }

		/// <summary>
		/// Unlike the other properties, this key carries the "FlowServerFailureReason." prefix, the
		/// same form GetStringNameForReason builds, so it reads a failure-reason entry as raw,
		/// unformatted text. Its key differs from the one GetNoFoldersInDatabase uses
		/// ("FlowServerFailureReason.NoFoldersInDatabase"), so the two read separate entries.
		/// </summary>
		public string NoFoldersExistInDatabase { get { return GetString("FlowServerFailureReason.NoFoldersExistInDatabase"); } }

		public string SystemCredentials { get { return GetString("SystemCredentials"); } }

		public string OpenIDConnect { get { return GetString("OpenIDConnect"); } }

		/// <summary>
		/// Each Get method below forwards its arguments to GenerateMessage with a fixed reason.
		/// Called with no arguments, C# passes an empty array. An explicit null reaches
		/// GenerateMessage as a null array and is replaced there. For example,
		/// GetServerCrush("node1") formats the "FlowServerFailureReason.ServerCrush" template with
		/// one argument.
		/// </summary>
		public string GetServerCrush(params object[] args)
      {
         // Because args is already an object[], it binds to GenerateMessage's params parameter in
         // normal form, so the array itself is passed on rather than being nested inside a new
         // one-element array.
         return GenerateMessage(FlowServerFailureReason.ServerCrush, args);
      }

      public string GetServerUnavailable(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.ServerUnavailable, args);
      }

      public string GetInvalidUserNameOrPassword(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.InvalidUserNameOrPassword, args);
      }

      public string GetAccessDenied(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.AccessDenied, args);
      }

      public string GetInactiveSitting(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.InactiveSitting, args);
      }

      public string GetInvalidSitting(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.InvalidSitting, args);
      }

      public string GetInvalidServerLicense(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.InvalidServerLicense, args);
      }

      public string GetInvalidExternalCredentials(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.InvalidExternalCredentials, args);
      }

      public string GetConnectorError(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.ConnectorError, args);
      }

      public string GetExecutionAlreadyPickedUp(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.ExecutionAlreadyPickedUp, args);
      }

      public string GetExecutionAlreadyFinished(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.ExecutionAlreadyFinished, args);
      }

      public string GetNotReadyToJoin(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.NotReadyToJoin, args);
      }

      public string GetNotCommittedVersionAlreadyExist(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.NotCommittedVersionAlreadyExist, args);
      }

      public string GetUnableToWorkWithOtherUserVersion(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.UnableToWorkWithOtherUserVersion, args);
      }

      public string GetUnableToModifyCommittedVersion(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.UnableToModifyCommittedVersion, args);
      }

      public string GetUnableToWorkWithTakenVersion(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.UnableToWorkWithTakenVersion, args);
      }

      public string GetEmptyVersionSource(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.EmptyVersionSource, args);
      }

      public string GetUnableToFindVersionSource(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.UnableToFindVersionSource, args);
      }

      public string GetInvalidStateForVersionSource(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.InvalidStateForVersionSource, args);
      }

      public string GetEmptyFlowPassword(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.EmptyFlowPassword, args);
      }

      public string GetUserNotActive(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.UserNotActive, args);
      }

      public string GetUnableToSaveDataModifiedBySomeoneElse(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.UnableToSaveDataModifiedBySomeoneElse, args);
      }

      public string GetInvalidAuthenticatorToken(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.InvalidAuthenticatorToken, args);
      }

      public string GetInvalidClientType(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.InvalidClientType, args);
      }

      public string GetInvalidProcessIdSettings(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.InvalidProcessIdSettings, args);
      }

      public string GetInvalidProcessIdTemplate(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.InvalidProcessIdTemplate, args);
      }

      public string GetDeviceNotYetApproved(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.DeviceNotYetApproved, args);
      }

      public string GetDeviceBlocked(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.DeviceBlocked, args);
      }

      public string GetUnableToDeleteDefaultTheme(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.UnableToDeleteDefaultTheme, args);
      }

      public string GetUnableToDeleteActiveTheme(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.UnableToDeleteActiveTheme, args);
      }

      public string GetUnableToChangeDefaultTheme(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.UnableToChangeDefaultTheme, args);
      }

      public string GetUnableToActivateTheme(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.UnableToActivateTheme, args);
      }

      public string GetApplicationPackageAlreadyDeleted(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.ApplicationPackageAlreadyDeleted, args);
      }

      public string GetApplicationPackageFolderAlreadyDeleted(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.ApplicationPackageFolderAlreadyDeleted, args);
      }

      public string GetNoApplicationPackagesExist(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.NoApplicationPackagesExist, args);
      }

      public string GetNoApplicationPackageForFolderIdentifier(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.NoApplicationPackageForFolderIdentifier, args);
      }

      public string GetWorkflowDoesntExist(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.WorkflowDoesntExist, args);
      }

      public string GetApplicationPackageDoesNotExist(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.ApplicationPackageDoesNotExist, args);
      }

      public string GetWrongApplicationPackageUnlockKey(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.WrongApplicationPackageUnlockKey, args);
      }

      /// <summary>
      /// This is the last registered reason. A reason added to the enum needs both a method here
      /// and an entry in InitFuncDictionary before callers of the indexer get anything other than
      /// null.
      /// </summary>
      public string GetNoFoldersInDatabase(params object[] args)
      {
         return GenerateMessage(FlowServerFailureReason.NoFoldersInDatabase, args);
      }

		/// <summary>
		/// Resolves the template for a reason and fills its placeholders. For example, a template
		/// "Version {0} is taken by {1}" with args ["3", "user7"] gives "Version 3 is taken by
		/// user7". A null args becomes an empty array, so a template without placeholders still
		/// formats, while one containing {0} then throws.
		/// </summary>
		string GenerateMessage(FlowServerFailureReason reason, params object[] args)
      {
         // Replaces null here so that string.Format, which rejects a null argument array, receives
         // an array, and so that the args.Length check in the catch block cannot throw.
         args = args ?? new object[0];
         
         // The key comes from GetStringNameForReason; for example, reason InvalidClientType gives
         // "FlowServerFailureReason.InvalidClientType".
         string translationString = this.GetString(GetStringNameForReason(reason));
         
         try
         {
            // Since args is typed object[], this binds to the params overload, and each element
            // fills one placeholder: {0} takes args[0], and so on. Extra arguments are ignored. A
            // placeholder index past the last argument, or an unbalanced brace, raises
            // FormatException. If GetString returned null, string.Format throws
            // ArgumentNullException, which the catch below handles the same way.
            return string.Format(translationString, args);
         }
         catch (Exception error)
         {
            // Builds the argument list for the report: "none" for an empty array, otherwise the
            // elements handed to the helper with a ", " separator. For example, template "{0} and
            // {1}" with the single argument "a" fails and is reported with String: '{0} and {1}'.
            string usedArguments = (args.Length == 0) ? "none" : System.StringAssistant.Join(", ", args);
            
            // Embeds the raw template in single quotes, so the report shows exactly which entry
            // failed to format.
            string message = string.Format("Translations string format exception. String: '{0}'. Args: {1}.", translationString, usedArguments);
            
            // Wraps every failure in a plain Exception with the original as InnerException. A
            // caller catching only FormatException will therefore miss it and must catch
            // Exception, then inspect InnerException for the cause.
            throw new Exception(message, error);
         }
      }

      /// <summary>
      /// Builds the lookup key from the enum type's simple name and the member name, so
      /// FlowServerFailureReason.AccessDenied gives "FlowServerFailureReason.AccessDenied".
      /// Type.Name omits the namespace, so moving the enum keeps the keys, but renaming the enum or
      /// a member changes them. A value with no named member formats as its number, as in
      /// "FlowServerFailureReason.999". Being public and static, it lets other code compute the
      /// same keys without an instance.
      /// </summary>
      public static string GetStringNameForReason(FlowServerFailureReason reason)
      {
         return string.Format("{0}.{1}", typeof(FlowServerFailureReason).Name, reason);
      }
   }
}
