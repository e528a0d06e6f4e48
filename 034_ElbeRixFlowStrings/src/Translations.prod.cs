/*
 * Maps server failure reasons and interface labels to localized text read through the base class's
 * GetString lookup. Plain string properties each pass a fixed literal key to GetString and return
 * the result without formatting. Failure reasons take a second path. Every constructor runs
 * InitFuncDictionary, which binds each listed reason to a Get* method, and the indexer hands that
 * delegate out, or null for a reason that was not bound. Each Get* method goes through
 * GenerateMessage: it builds the key with GetStringNameForReason, fetches the text, fills its
 * placeholders with string.Format, and wraps any formatting failure in a new exception.
 */
using ElbeRix.Flow.Communication.Failures;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElbeRix.Flow.Strings
{
	/// <summary>
	/// All work here is lookup by key on top of TranslationsBase, which receives the constructor
	/// arguments and supplies GetString. Adding a label means adding a getter whose literal names
	/// its entry. Adding a failure reason means adding a Get* method that calls GenerateMessage and
	/// registering it in InitFuncDictionary, because the indexer only knows registered reasons.
	/// </summary>
	public class Translations : TranslationsBase
	{
		/// <summary>
		/// Table from failure reason to the delegate that formats that reason's message. The values
		/// are method groups bound to this instance, so a delegate taken from the indexer keeps
		/// reading text through this instance's GetString after it has been handed out. Each
		/// constructor replaces the initializer's dictionary with a new one before filling it.
		/// </summary>
		private Dictionary<FlowServerFailureReason, Func<string[], string>> FuncDictionary { get; set; } = new Dictionary<FlowServerFailureReason, Func<string[], string>>();
        /// <summary>
        /// Hands out the formatter for a reason, or null when InitFuncDictionary registered none,
        /// so callers must check for null before invoking it. The string[] given to the delegate
        /// becomes the Get* method's object[] args through array covariance. For example, invoking
        /// the AccessDenied delegate with new[] { "a" } formats the AccessDenied text with "a" in
        /// place of {0}.
        /// </summary>
        public Func<string[], string> this[FlowServerFailureReason reason]
        {
            get
            {
                // The dictionary's own indexer throws KeyNotFoundException for an absent key;
                // checking first turns that case into the null return below instead of an
                // exception reaching the caller.
                if (!FuncDictionary.ContainsKey(reason))
                {
                    return null;                    
                }
                return FuncDictionary[reason];
            }
            // The setter is private and its body is empty, so an assignment through this indexer,
            // possible only inside this class, stores nothing. Registrations are written to
            // FuncDictionary directly in InitFuncDictionary.
            private set { }
        }

        /// <summary>
        /// The base constructor receives the document and language code and runs before this body.
        /// Binding the Get* methods makes no GetString call; the text is fetched only when a
        /// delegate is invoked.
        /// </summary>
        public Translations(XDocument document, string languageCode) : base(document, languageCode)
        {
			// A new dictionary for each construction, so InitFuncDictionary always fills an empty
			// table and its entries belong to this instance alone.
			FuncDictionary = new Dictionary<FlowServerFailureReason, Func<string[], string>>();
			InitFuncDictionary();
        }

        /// <summary>
        /// Takes only a language code, and the base decides where text comes from. The
        /// failure-reason table is built exactly as in the document constructor, so the indexer and
        /// Get* methods behave the same apart from what GetString returns.
        /// </summary>
        public Translations(string languageCode) : base(languageCode)
        {
			FuncDictionary = new Dictionary<FlowServerFailureReason, Func<string[], string>>();
			InitFuncDictionary();
        }

        /// <summary>
        /// Parameterless form, ending with the same two steps. Without the InitFuncDictionary call,
        /// an instance's indexer would return null for every reason, while the Get* methods would
        /// still work when called directly.
        /// </summary>
        public Translations() : base()
        {
			FuncDictionary = new Dictionary<FlowServerFailureReason, Func<string[], string>>();
			InitFuncDictionary();
        }

        /// <summary>
        /// Binds each listed failure reason to the Get* method that formats it. Assigning through
        /// the dictionary indexer rather than Add means a reason registered twice keeps the later
        /// method instead of throwing. The methods take params object[], yet they fit the
        /// Func&lt;string[], string&gt; values because a method group may take a parameter type
        /// that string[] converts to by reference.
        /// </summary>
        private void InitFuncDictionary()
        {
			// Each line pairs a reason with the method of matching name, whose lookup key is
			// FlowServerFailureReason followed by that same reason. Binding a reason to another
			// reason's method would show the wrong text with no error raised.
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
			FuncDictionary[FlowServerFailureReason.NoFoldersExistInDatabase] = GetNoFoldersExistInDatabase;
			FuncDictionary[FlowServerFailureReason.UnpublishedWorkflows] = GetUnpublishedWorkflows;
			FuncDictionary[FlowServerFailureReason.ApplicationPackageFolderIsLocked] = GetApplicationPackageFolderIsLocked;
			FuncDictionary[FlowServerFailureReason.InvalidCommonSecret] = GetInvalidCommonSecret;
			FuncDictionary[FlowServerFailureReason.AccountLockedOut] = GetAccountLockedOut;
			FuncDictionary[FlowServerFailureReason.ConcurrentSessionLimitReached] = GetConcurrentSessionLimitReached;
			FuncDictionary[FlowServerFailureReason.BasicAuthenticationRequired] = GetBasicAuthenticationRequired;
			FuncDictionary[FlowServerFailureReason.ExternalExchangeFailure] = GetExternalExchangeFailure;
			FuncDictionary[FlowServerFailureReason.ConnectorExternalAuthenticationFailure] = GetConnectorExternalAuthenticationFailure;
			FuncDictionary[FlowServerFailureReason.ProcessNotFound] = GetProcessNotFound;
			// This FileNotFound is the failure reason, read under the key
			// FlowServerFailureReason.FileNotFound. The FileNotFound label property further down
			// reads the separate key FileNotFound, so the two texts can differ.
			FuncDictionary[FlowServerFailureReason.FileNotFound] = GetFileNotFound;
			// Final registration. A reason added to FlowServerFailureReason needs a line here as
			// well as a Get* method, or this[reason] returns null for it.
			FuncDictionary[FlowServerFailureReason.AccessDeniedDueToNetworkRestrictions] = GetAccessDeniedDueToNetworkRestrictions;
        }

		/// <summary>
		/// Plain labels start here. Each read calls GetString again with the literal key, and this
		/// class caches nothing, so the value is whatever the base lookup returns at the moment of
		/// the read.
		/// </summary>
		public string Error
		{
			get { return GetString("Error"); }
		}

		/// <summary>
		/// Returned exactly as GetString gives it. No string.Format runs on these properties, so
		/// braces in the stored text are not treated as placeholders and no FormatException can
		/// arise here.
		/// </summary>
		public string GenericNetworkError
		{
			get { return GetString("GenericNetworkError"); }
		}

		/// <summary>
		/// Next and Previous are independent keys. GoToNextStep and GoBack further down are
		/// separate entries again, so changing one navigation label leaves the others as they are.
		/// </summary>
		public string Next
		{
			get { return GetString("Next"); }
		}

		public string Previous
		{
			get { return GetString("Previous"); }
		}

		public string Dismiss
		{
			get { return GetString("Dismiss"); }
		}

		/// <summary>
		/// PasswordRequired and Password further down are separate keys; the two getters share no
		/// text even though their names overlap.
		/// </summary>
		public string PasswordRequired
		{
			get { return GetString("PasswordRequired"); }
		}

		public string Search
		{
			get { return GetString("Search"); }
		}

		public string Upload
		{
			get { return GetString("Upload"); }
		}

		public string Retry
		{
			get { return GetString("Retry"); }
		}

		/// <summary>
		/// Read afresh on each access, so if GetString returns different text later, the next read
		/// of this property reflects it without any reset in this class.
		/// </summary>
		public string WorkflowHasBeenRemoved
		{
			get { return GetString("WorkflowHasBeenRemoved"); }
		}

		public string WorkflowDesignError
		{
			get { return GetString("WorkflowDesignError"); }
		}

		/// <summary>
		/// QuitOrPause and QuitOrPauseLong below are looked up independently. The Long suffix is
		/// part of the key literal, not a flag passed to GetString.
		/// </summary>
		public string QuitOrPause
		{
			get { return GetString("QuitOrPause"); }
		}

		public string QuitOrPauseLong
		{
			get { return GetString("QuitOrPauseLong"); }
		}
		
		/// <summary>
		/// Quit, QuitWorkflow, ExitWorkflow and Exit further down each pass their own literal, so
		/// editing one entry does not alter the others.
		/// </summary>
		public string Quit
		{
			get { return GetString("Quit"); }
		}
		
		public string QuitWorkflow
		{
			get { return GetString("QuitWorkflow"); }
		}
		
		public string Pause
		{
			get { return GetString("Pause"); }
		}

		public string Online
		{
			get { return GetString("Online"); }
		}

		public string Offline
		{
			get { return GetString("Offline"); }
		}

		public string History
		{
			get { return GetString("History"); }
		}

		public string Back
		{
			get { return GetString("Back"); }
		}

		/// <summary>
		/// Message-style labels like this one are still plain lookups. Unlike failure reasons, they
		/// take no arguments and have no delegate in FuncDictionary.
		/// </summary>
		public string AppContentNotFoundMessage
		{
			get { return GetString("AppContentNotFoundMessage"); }
		}

		public string UnknownErrorMessage
		{
			get { return GetString("UnknownErrorMessage"); }
		}

		public string HandedOver
		{
			get { return GetString("HandedOver"); }
		}

		public string UserStepSouvenir
		{
			get { return GetString("UserStepSouvenir"); }
		}

		public string TakeBackSitting
		{
			get { return GetString("TakeBackSitting"); }
		}

		/// <summary>
		/// Logout here and LogOut further down differ only in letter case and reach GetString as
		/// distinct literals. Whether they resolve to one entry or two depends on how the base
		/// compares keys.
		/// </summary>
		public string Logout
		{
			get { return GetString("Logout"); }
		}

		/// <summary>
		/// Same case-only difference as with Logout: LogIn here and Login further down are separate
		/// literals passed to GetString.
		/// </summary>
		public string LogIn
		{
			get { return GetString("LogIn"); }
		}

		public string UserId
		{
			get { return GetString("UserId"); }
		}

		/// <summary>
		/// Or, OrNotCaps and OrLowerCase are three separate keys. No case conversion happens in
		/// this class, so each variant is read from its own entry rather than derived from Or.
		/// </summary>
		public string Or
		{
			get { return GetString("Or"); }
		}

		public string ExecutionRemovedOrArchived
		{
			get { return GetString("ExecutionRemovedOrArchived"); }
		}

		/// <summary>
		/// HomeViewTitle and Home below are distinct keys; neither is built from the other.
		/// </summary>
		public string HomeViewTitle
		{
			get { return GetString("HomeViewTitle"); }
		}

		public string AcquiringPosition
		{
			get { return GetString("AcquiringPosition"); }
		}

		public string Home
		{
			get { return GetString("Home"); }
		}

		public string ExitWorkflow
		{
			get { return GetString("ExitWorkflow"); }
		}

		public string NoDescription
		{
			get { return GetString("NoDescription"); }
		}

		public string GoBack
		{
			get { return GetString("GoBack"); }
		}

		public string Yes
		{
			get { return GetString("Yes"); }
		}

		public string No
		{
			get { return GetString("No"); }
		}

		public string Remove
		{
			get { return GetString("Remove"); }
		}

		public string Working
		{
			get { return GetString("Working"); }
		}

		public string Done
		{
			get { return GetString("Done"); }
		}

		public string RemoveExecution
		{
			get { return GetString("RemoveExecution"); }
		}

		public string Password
		{
			get { return GetString("Password"); }
		}

		/// <summary>
		/// The digit is part of the literal key; this getter checks no version.
		/// </summary>
		public string Flow6Login
		{
			get { return GetString("Flow6Login"); }
		}

		public string WaitingForUsers
		{
			get { return GetString("WaitingForUsers"); }
		}

		public string PendingTasksCompleted
		{
			get { return GetString("PendingTasksCompleted"); }
		}

		/// <summary>
		/// Refresh, RefreshExecutions, ReloadMenu and Reload further down are distinct entries,
		/// each read with its own literal.
		/// </summary>
		public string Refresh
		{
			get { return GetString("Refresh"); }
		}

		public string RefreshExecutions
		{
			get { return GetString("RefreshExecutions"); }
		}

		public string ReloadMenu
		{
			get { return GetString("ReloadMenu"); }
		}

		public string Menu
		{
			get { return GetString("Menu"); }
		}

		public string Details
		{
			get { return GetString("Details"); }
		}

		public string From
		{
			get { return GetString("From"); }
		}

		public string Today
		{
			get { return GetString("Today"); }
		}

		public string Yesterday
		{
			get { return GetString("Yesterday"); }
		}

		/// <summary>
		/// No arguments are applied here. Unlike GenerateMessage, this getter never calls
		/// string.Format, so the text comes back unchanged whatever it contains.
		/// </summary>
		public string DaysAgo
		{
			get { return GetString("DaysAgo"); }
		}

		public string ConfirmLanguageChange
		{
			get { return GetString("ConfirmLanguageChange"); }
		}

		public string Cancel
		{
			get { return GetString("Cancel"); }
		}

		public string LogOutAndIn
		{
			get { return GetString("LogOutAndIn"); }
		}

		public string ErrorSavingLanguage
		{
			get { return GetString("ErrorSavingLanguage"); }
		}

		public string ServerIsTooNew
		{
			get { return GetString("ServerIsTooNew"); }
		}

		public string Workflows
		{
			get { return GetString("Workflows"); }
		}

		public string CouldNotDownload
		{
			get { return GetString("CouldNotDownload"); }
		}

		public string PleaseSync
		{
			get { return GetString("PleaseSync"); }
		}

		public string OfflineDataExpired
		{
			get { return GetString("OfflineDataExpired"); }
		}

		/// <summary>
		/// GetString matches on this literal, not on the property name. Renaming the property keeps
		/// the lookup intact, while editing the literal changes which entry is read.
		/// </summary>
		public string OfflineDataExpiredDescrition
		{
			get { return GetString("OfflineDataExpiredDescrition"); }
		}

		public string OfflineDataMissing
		{
			get { return GetString("OfflineDataMissing"); }
		}

		public string Waiting
		{
			get { return GetString("Waiting"); }
		}

		public string Sent
		{
			get { return GetString("Sent"); }
		}

		public string ErrorSeeDetails
		{
			get { return GetString("ErrorSeeDetails"); }
		}

		public string Delete
		{
			get { return GetString("Delete"); }
		}

		public string TryAgain
		{
			get { return GetString("TryAgain"); }
		}

		public string AskForHelp
		{
			get { return GetString("AskForHelp"); }
		}

		public string Preferences
		{
			get { return GetString("Preferences"); }
		}

		public string MyOfflineData
		{
			get { return GetString("MyOfflineData"); }
		}

        public string MyWork
		{
			get { return GetString("MyWork"); }
		}

		public string NoApplicationsInstalledToOpenThisFileType
		{
			get { return GetString("NoApplicationsInstalledToOpenThisFileType"); }
		}

		/// <summary>
		/// The key is the upper-case literal OK; any other casing would be passed to GetString as a
		/// different literal.
		/// </summary>
		public string OK
		{
			get { return GetString("OK"); }
		}

		public string DoYouWantToDelete
		{
			get { return GetString("DoYouWantToDelete"); }
		}

		public string ChooseFileOrTakePicture
		{
			get { return GetString("ChooseFileOrTakePicture"); }
		}

		public string Choose
		{
			get { return GetString("Choose"); }
		}

		public string ChooseFile
		{
			get { return GetString("ChooseFile"); }
		}

		public string TakePicture
		{
			get { return GetString("TakePicture"); }
		}

		/// <summary>
		/// The literal repeats the property name letter for letter; a lookup under any other
		/// spelling would read a different entry.
		/// </summary>
		public string UpploadNew
		{
			get { return GetString("UpploadNew"); }
		}

		public string OfflineData
		{
			get { return GetString("OfflineData"); }
		}

		public string SsoLogin
		{
			get { return GetString("SsoLogin"); }
		}

		public string MsalLogin
		{
			get { return GetString("MsalLogin"); }
		}

		public string OrNotCaps
		{
			get { return GetString("OrNotCaps"); }
		}

		public string LoginText
		{
			get { return GetString("LoginText"); }
		}

		public string NotSupportedControl
		{
			get { return GetString("NotSupportedControl"); }
		}

		public string Close
		{
			get { return GetString("Close"); }
		}

		public string OpenInImageApp
		{
			get { return GetString("OpenInImageApp"); }
		}

		public string NoMenus
		{
			get { return GetString("NoMenus"); }
		}

		public string Reload
		{
			get { return GetString("Reload"); }
		}

		public string Settings
		{
			get { return GetString("Settings"); }
		}

		/// <summary>
		/// Language and LanguageSettings are separate keys, as are the other *Settings labels; none
		/// is composed from another.
		/// </summary>
		public string Language
		{
			get { return GetString("Language"); }
		}

        public string AutoLoadWorkflow
		{
			get { return GetString("AutoLoadWorkflow"); }
		}

        public string LanguageSettings
		{
			get { return GetString("LanguageSettings"); }
		}

        public string WorkflowSettings
		{
			get { return GetString("WorkflowSettings"); }
		}

        public string SelectionHint
		{
			get { return GetString("SelectionHint"); }
		}

        public string Selected
		{
			get { return GetString("Selected"); }
		}

        public string Options
		{
			get { return GetString("Options"); }
		}

		public string NoMatches
		{
			get { return GetString("NoMatches"); }
		}

		public string AddRow
		{
			get { return GetString("AddRow"); }
		}

		public string ShouldUpdateAutomatically
		{
			get { return GetString("ShouldUpdateAutomatically"); }
		}

		public string PromptOfflineDataRefresh
		{
			get { return GetString("PromptOfflineDataRefresh"); }
		}

		public string OfflineDataInUse
		{
			get { return GetString("OfflineDataInUse"); }
		}

		/// <summary>
		/// Key and property name match character for character, so a search for the stored entry
		/// must use this exact spelling.
		/// </summary>
		public string WorfkowsIsInProgress
		{
			get { return GetString("WorfkowsIsInProgress"); }
		}

		public string InvalidNumber
		{
			get { return GetString("InvalidNumber"); }
		}

		/// <summary>
		/// Big and Small are separate from the SizeSmall, SizeMedium and SizeLarge keys further
		/// down, so the two sets of size texts can differ.
		/// </summary>
		public string Big
		{
			get { return GetString("Big"); }
		}

		public string Small
		{
			get { return GetString("Small"); }
		}

		public string Hide
		{
			get { return GetString("Hide"); }
		}

		public string ConfirmLogout
		{
			get { return GetString("ConfirmLogout"); }
		}

		public string AreYouSure
		{
			get { return GetString("AreYouSure"); }
		}

		public string OfflineDataWillBeRemoved
		{
			get { return GetString("OfflineDataWillBeRemoved"); }
		}

		public string Of
		{
			get { return GetString("Of"); }
		}

		/// <summary>
		/// Singular and plural forms are separate keys. Choosing between DeleteRow and DeleteRows
		/// by count is not done in these getters.
		/// </summary>
		public string DeleteRow
		{
			get { return GetString("DeleteRow"); }
		}

		public string DeleteRows
		{
			get { return GetString("DeleteRows"); }
		}

		/// <summary>
		/// PreConfirmDeleteRows and EndConfirmDeleteRows are fetched separately. This getter does
		/// not join them with each other or with a row count.
		/// </summary>
		public string PreConfirmDeleteRows
		{
			get { return GetString("PreConfirmDeleteRows"); }
		}

		public string EndConfirmDeleteRows
		{
			get { return GetString("EndConfirmDeleteRows"); }
		}

		public string ConfirmDeleteRow
		{
			get { return GetString("ConfirmDeleteRow"); }
		}

		/// <summary>
		/// Short variants are independent keys, not truncations: ShouldUpdateAutomaticallyShort is
		/// not computed from ShouldUpdateAutomatically.
		/// </summary>
		public string ShouldUpdateAutomaticallyShort
		{
			get { return GetString("ShouldUpdateAutomaticallyShort"); }
		}

		public string PromptOfflineDataRefreshShort
		{
			get { return GetString("PromptOfflineDataRefreshShort"); }
		}

		public string Help
		{
			get { return GetString("Help"); }
		}

		public string HoneywellSettings
		{
			get { return GetString("HoneywellSettings"); }
		}

		public string LogOut
		{
			get { return GetString("LogOut"); }
		}

		public string AltKey
		{
			get { return GetString("AltKey"); }
		}

		public string AppIsInADifferentOrganizationText
		{
			get { return GetString("AppIsInADifferentOrganizationText"); }
		}

		public string Application
		{
			get { return GetString("Application"); }
		}

		public string ApplicationPackage
		{
			get { return GetString("ApplicationPackage"); }
		}

		public string ApplicationPackages
		{
			get { return GetString("ApplicationPackages"); }
		}

		public string ApplicationSettings
		{
			get { return GetString("ApplicationSettings"); }
		}

		public string ApplicationVersion
		{
			get { return GetString("ApplicationVersion"); }
		}

		public string Applications
		{
			get { return GetString("Applications"); }
		}

		/// <summary>
		/// The 5 is only part of the key literal. This getter compares no count and returns the
		/// same entry however many applications there are.
		/// </summary>
		public string ApplicationsOver5
		{
			get { return GetString("ApplicationsOver5"); }
		}

		public string AreYouSureCancel
		{
			get { return GetString("AreYouSureCancel"); }
		}

		public string Authenticating
		{
			get { return GetString("Authenticating"); }
		}

		public string AuthenticationConfigurationIsMissing
		{
			get { return GetString("AuthenticationConfigurationIsMissing"); }
		}

		public string AuthenticationToWasSuccessful
		{
			get { return GetString("AuthenticationToWasSuccessful"); }
		}

		public string AuthenticationToWasUnsuccessful
		{
			get { return GetString("AuthenticationToWasUnsuccessful"); }
		}

		public string Binary
		{
			get { return GetString("Binary"); }
		}

		public string Boolean
		{
			get { return GetString("Boolean"); }
		}

		public string BrowserDefaultText
		{
			get { return GetString("BrowserDefaultText"); }
		}

		public string CantOpenInboxSavedWithErrorsText
		{
			get { return GetString("CantOpenInboxSavedWithErrorsText"); }
		}

		public string CantStartApplicationSavedErrorsText
		{
			get { return GetString("CantStartApplicationSavedErrorsText"); }
		}

		public string CantStartApplicationWithoutSessionText
		{
			get { return GetString("CantStartApplicationWithoutSessionText"); }
		}

		public string CantStartDiagnosticRunAppSavedWithErrorsText
		{
			get { return GetString("CantStartDiagnosticRunAppSavedWithErrorsText"); }
		}

		public string CantStartInboxTaskSavedWithErrorsText
		{
			get { return GetString("CantStartInboxTaskSavedWithErrorsText"); }
		}

		public string ClearDescriptionExpand
		{
			get { return GetString("ClearDescriptionExpand"); }
		}

		public string ClearDescriptionGrid
		{
			get { return GetString("ClearDescriptionGrid"); }
		}

		public string ClearLocalStorage
		{
			get { return GetString("ClearLocalStorage"); }
		}

		public string ClientIsNotSignedIntoCorrectOrganizationDesignerText
		{
			get { return GetString("ClientIsNotSignedIntoCorrectOrganizationDesignerText"); }
		}

		public string ClientIsNotSignedIntoCorrectOrganizationText
		{
			get { return GetString("ClientIsNotSignedIntoCorrectOrganizationText"); }
		}

		public string ClientIsNotSignedIntoDevText
		{
			get { return GetString("ClientIsNotSignedIntoDevText"); }
		}

		public string Continue
		{
			get { return GetString("Continue"); }
		}

		/// <summary>
		/// ControlKey and ControlKeyShort are two entries; the short form is looked up on its own,
		/// not shortened here.
		/// </summary>
		public string ControlKey
		{
			get { return GetString("ControlKey"); }
		}

		public string ControlKeyShort
		{
			get { return GetString("ControlKeyShort"); }
		}

		public string CopyErrorMessageToClipboard
		{
			get { return GetString("CopyErrorMessageToClipboard"); }
		}

		public string CopyErrorMessageToClipboardMessage
		{
			get { return GetString("CopyErrorMessageToClipboardMessage"); }
		}

		public string CopyToClipboard
		{
			get { return GetString("CopyToClipboard"); }
		}

		public string CouldNotAddFile
		{
			get { return GetString("CouldNotAddFile"); }
		}

		public string CouldNotFindApplicationVersionMessage
		{
			get { return GetString("CouldNotFindApplicationVersionMessage"); }
		}

		public string CouldNotOpenTitle
		{
			get { return GetString("CouldNotOpenTitle"); }
		}

		public string DarkModeText
		{
			get { return GetString("DarkModeText"); }
		}

		public string DiagnosticSessionNotFoundHintText
		{
			get { return GetString("DiagnosticSessionNotFoundHintText"); }
		}

		public string DiagnosticSettings
		{
			get { return GetString("DiagnosticSettings"); }
		}

		public string Download
		{
			get { return GetString("Download"); }
		}

		public string DownloadAgain
		{
			get { return GetString("DownloadAgain"); }
		}

		public string DownloadAllForThisApp
		{
			get { return GetString("DownloadAllForThisApp"); }
		}

		public string DownloadEverything
		{
			get { return GetString("DownloadEverything"); }
		}

		public string DownloadFailed
		{
			get { return GetString("DownloadFailed"); }
		}

		public string DownloadLocalDataRequiredText
		{
			get { return GetString("DownloadLocalDataRequiredText"); }
		}

		public string DownloadRequired
		{
			get { return GetString("DownloadRequired"); }
		}

		public string DownloadingUpdateText
		{
			get { return GetString("DownloadingUpdateText"); }
		}

		public string EmailText
		{
			get { return GetString("EmailText"); }
		}

		public string EnableDiagnosticPanel
		{
			get { return GetString("EnableDiagnosticPanel"); }
		}

		public string EndStepText
		{
			get { return GetString("EndStepText"); }
		}

		public string EnterKey
		{
			get { return GetString("EnterKey"); }
		}

		public string ErrorOperationDownloadFile
		{
			get { return GetString("ErrorOperationDownloadFile"); }
		}

		public string ErrorOperationDownloadLibraryItem
		{
			get { return GetString("ErrorOperationDownloadLibraryItem"); }
		}

		public string ErrorOperationExecuteStep
		{
			get { return GetString("ErrorOperationExecuteStep"); }
		}

		public string ErrorOperationLoadCustomerEnvironments
		{
			get { return GetString("ErrorOperationLoadCustomerEnvironments"); }
		}

		public string ErrorOperationLoadDiagnosticSession
		{
			get { return GetString("ErrorOperationLoadDiagnosticSession"); }
		}

		public string ErrorOperationLoadSystemVariables
		{
			get { return GetString("ErrorOperationLoadSystemVariables"); }
		}

		public string ErrorOperationRefreshApps
		{
			get { return GetString("ErrorOperationRefreshApps"); }
		}

		public string ErrorOperationSignIn
		{
			get { return GetString("ErrorOperationSignIn"); }
		}

		public string ErrorOperationUnknown
		{
			get { return GetString("ErrorOperationUnknown"); }
		}

		public string ErrorOperationUploadFile
		{
			get { return GetString("ErrorOperationUploadFile"); }
		}

		/// <summary>
		/// ErrorReason* labels are plain keys read without arguments. They are separate from the
		/// failure-reason texts that GenerateMessage builds under FlowServerFailureReason.* keys,
		/// for example ErrorReasonAccessDenied versus FlowServerFailureReason.AccessDenied.
		/// </summary>
		public string ErrorReasonAccessDenied
		{
			get { return GetString("ErrorReasonAccessDenied"); }
		}

		public string ErrorReasonConnectionInterrupted
		{
			get { return GetString("ErrorReasonConnectionInterrupted"); }
		}

		public string ErrorReasonConnectivityTimeout
		{
			get { return GetString("ErrorReasonConnectivityTimeout"); }
		}

		public string ErrorReasonHostNotFound
		{
			get { return GetString("ErrorReasonHostNotFound"); }
		}

		public string ErrorReasonInvalidResponse
		{
			get { return GetString("ErrorReasonInvalidResponse"); }
		}

		public string ErrorReasonNetworkRequestCancelled
		{
			get { return GetString("ErrorReasonNetworkRequestCancelled"); }
		}

		public string ErrorReasonNetworkRequestTimeout
		{
			get { return GetString("ErrorReasonNetworkRequestTimeout"); }
		}

		public string ErrorReasonNotFound
		{
			get { return GetString("ErrorReasonNotFound"); }
		}

		public string ErrorReasonOffline
		{
			get { return GetString("ErrorReasonOffline"); }
		}

		public string ErrorReasonSecureConnectionFailed
		{
			get { return GetString("ErrorReasonSecureConnectionFailed"); }
		}

		public string ErrorReasonServerError
		{
			get { return GetString("ErrorReasonServerError"); }
		}

		public string ErrorReasonServerUnreachable
		{
			get { return GetString("ErrorReasonServerUnreachable"); }
		}

		public string ErrorReasonSessionExpired
		{
			get { return GetString("ErrorReasonSessionExpired"); }
		}

		public string ErrorReasonSignInCancelled
		{
			get { return GetString("ErrorReasonSignInCancelled"); }
		}

		public string Errored
		{
			get { return GetString("Errored"); }
		}

		public string EscKey
		{
			get { return GetString("EscKey"); }
		}

		public string Expired
		{
			get { return GetString("Expired"); }
		}

		/// <summary>
		/// The allowed and not-allowed cases each have their own key. This getter makes no choice
		/// between them; whoever reads it selects the property.
		/// </summary>
		public string ExpiredAppAllowExpiredMessage
		{
			get { return GetString("ExpiredAppAllowExpiredMessage"); }
		}

		public string ExpiredAppNotAllowExpiredMessage
		{
			get { return GetString("ExpiredAppNotAllowExpiredMessage"); }
		}

		public string ExpiredInboxTaskNotAllowExpiredMessage
		{
			get { return GetString("ExpiredInboxTaskNotAllowExpiredMessage"); }
		}

		public string ExpiredLocalData
		{
			get { return GetString("ExpiredLocalData"); }
		}

		public string Expires
		{
			get { return GetString("Expires"); }
		}

		public string ExternalAccessRequired
		{
			get { return GetString("ExternalAccessRequired"); }
		}

		/// <summary>
		/// The literal is the lookup key as written. Finding the stored entry depends on this exact
		/// spelling, not on what the property is called.
		/// </summary>
		public string FailedContructOAuthUrl
		{
			get { return GetString("FailedContructOAuthUrl"); }
		}

		public string Favorize
		{
			get { return GetString("Favorize"); }
		}

		public string FlowScriptVersion
		{
			get { return GetString("FlowScriptVersion"); }
		}

		public string GoBackQuestionText
		{
			get { return GetString("GoBackQuestionText"); }
		}

		public string GoToLogIn
		{
			get { return GetString("GoToLogIn"); }
		}

		public string GoToNextStep
		{
			get { return GetString("GoToNextStep"); }
		}

		public string GridRowsPerPageDesc
		{
			get { return GetString("GridRowsPerPageDesc"); }
		}

		public string InDevSwitchToLaunchAppText
		{
			get { return GetString("InDevSwitchToLaunchAppText"); }
		}

		public string Inboxes
		{
			get { return GetString("Inboxes"); }
		}

		public string InvalidDateFormat
		{
			get { return GetString("InvalidDateFormat"); }
		}

		public string InvalidEmailInputText
		{
			get { return GetString("InvalidEmailInputText"); }
		}

		public string InvalidNumberInputText
		{
			get { return GetString("InvalidNumberInputText"); }
		}

		public string InvalidUrlInputText
		{
			get { return GetString("InvalidUrlInputText"); }
		}

		public string KeyboardShortcuts
		{
			get { return GetString("KeyboardShortcuts"); }
		}

		public string LatestSavedVersionText
		{
			get { return GetString("LatestSavedVersionText"); }
		}

		public string LightModeText
		{
			get { return GetString("LightModeText"); }
		}

		public string LinkIsMalformed
		{
			get { return GetString("LinkIsMalformed"); }
		}

		public string LinkIsMalformedDesc
		{
			get { return GetString("LinkIsMalformedDesc"); }
		}

		public string LocalData
		{
			get { return GetString("LocalData"); }
		}

		public string LocalDataInfoText
		{
			get { return GetString("LocalDataInfoText"); }
		}

		public string LocalStorageSettings
		{
			get { return GetString("LocalStorageSettings"); }
		}

		public string LocalStorageText
		{
			get { return GetString("LocalStorageText"); }
		}

		public string LogOutAnyway
		{
			get { return GetString("LogOutAnyway"); }
		}

		public string LoginWasCancelled
		{
			get { return GetString("LoginWasCancelled"); }
		}

		public string MissingData
		{
			get { return GetString("MissingData"); }
		}

		public string MultipleStepHasAlreadyBeenCompletedText
		{
			get { return GetString("MultipleStepHasAlreadyBeenCompletedText"); }
		}

		public string MyAccountText
		{
			get { return GetString("MyAccountText"); }
		}

		public string MyData
		{
			get { return GetString("MyData"); }
		}

		public string Name
		{
			get { return GetString("Name"); }
		}

		public string NavigateApplicationLeftText
		{
			get { return GetString("NavigateApplicationLeftText"); }
		}

		public string NavigateApplicationRightText
		{
			get { return GetString("NavigateApplicationRightText"); }
		}

		/// <summary>
		/// The result is text from GetString, not a number; this getter does no parsing and applies
		/// no limit.
		/// </summary>
		public string NbrOfInboxItemsMaxCount
		{
			get { return GetString("NbrOfInboxItemsMaxCount"); }
		}

		public string NewVersionAvailableUpdateText
		{
			get { return GetString("NewVersionAvailableUpdateText"); }
		}

		public string NoAccessToApplication
		{
			get { return GetString("NoAccessToApplication"); }
		}

		public string NoAccessToApplicationDesc
		{
			get { return GetString("NoAccessToApplicationDesc"); }
		}

		public string NoSessionUserLoggedOutText
		{
			get { return GetString("NoSessionUserLoggedOutText"); }
		}

		public string NoVariablesFoundInApplication
		{
			get { return GetString("NoVariablesFoundInApplication"); }
		}

		public string NoVariablesFoundSearchCriteria
		{
			get { return GetString("NoVariablesFoundSearchCriteria"); }
		}

		public string Number
		{
			get { return GetString("Number"); }
		}

		public string OnlyFirstResultsShown
		{
			get { return GetString("OnlyFirstResultsShown"); }
		}

		public string OpenInbox
		{
			get { return GetString("OpenInbox"); }
		}

		public string OrganizationsText
		{
			get { return GetString("OrganizationsText"); }
		}

		public string PartiallySynced
		{
			get { return GetString("PartiallySynced"); }
		}

		public string PasswordHintText
		{
			get { return GetString("PasswordHintText"); }
		}

		public string Pending
		{
			get { return GetString("Pending"); }
		}

		public string ProfileText
		{
			get { return GetString("ProfileText"); }
		}

		public string ReadLess
		{
			get { return GetString("ReadLess"); }
		}

		public string ReadMore
		{
			get { return GetString("ReadMore"); }
		}

		public string ReadyToUse
		{
			get { return GetString("ReadyToUse"); }
		}

		public string Reauthenticate
		{
			get { return GetString("Reauthenticate"); }
		}

		public string ReauthenticateMessage
		{
			get { return GetString("ReauthenticateMessage"); }
		}

		public string ReauthenticationRequiredText
		{
			get { return GetString("ReauthenticationRequiredText"); }
		}

		public string RecentlyRanApp
		{
			get { return GetString("RecentlyRanApp"); }
		}

		public string RecentlyRanApps
		{
			get { return GetString("RecentlyRanApps"); }
		}

		/// <summary>
		/// RecentlyRanAppsOver5 is a third key beside RecentlyRanApp and RecentlyRanApps. Choosing
		/// among them by count is not done here.
		/// </summary>
		public string RecentlyRanAppsOver5
		{
			get { return GetString("RecentlyRanAppsOver5"); }
		}

		public string Record
		{
			get { return GetString("Record"); }
		}

		public string Resume
		{
			get { return GetString("Resume"); }
		}

		public string RetrySync
		{
			get { return GetString("RetrySync"); }
		}

		public string SelectEnvironmentText
		{
			get { return GetString("SelectEnvironmentText"); }
		}

		public string SelectOrganizationText
		{
			get { return GetString("SelectOrganizationText"); }
		}

		public string SelectedDateText
		{
			get { return GetString("SelectedDateText"); }
		}

		public string Sequence
		{
			get { return GetString("Sequence"); }
		}

		public string ShiftKey
		{
			get { return GetString("ShiftKey"); }
		}

		/// <summary>
		/// ShowLess and ShowMore further down, like ReadLess and ReadMore, are four separate
		/// entries with no shared text.
		/// </summary>
		public string ShowLess
		{
			get { return GetString("ShowLess"); }
		}

		public string SignInTo
		{
			get { return GetString("SignInTo"); }
		}

		public string SingleStepHasAlreadyBeenCompletedText
		{
			get { return GetString("SingleStepHasAlreadyBeenCompletedText"); }
		}

		public string SkipItem
		{
			get { return GetString("SkipItem"); }
		}

		public string SkipItemQuestion
		{
			get { return GetString("SkipItemQuestion"); }
		}

		public string SkipItemQuestionDescription
		{
			get { return GetString("SkipItemQuestionDescription"); }
		}

		public string SkipThisItem
		{
			get { return GetString("SkipThisItem"); }
		}

		public string Skipped
		{
			get { return GetString("Skipped"); }
		}

		public string SpaceBarKey
		{
			get { return GetString("SpaceBarKey"); }
		}

		public string StartDiagnostic
		{
			get { return GetString("StartDiagnostic"); }
		}

		public string Started
		{
			get { return GetString("Started"); }
		}

		public string SuccessfullyCopiedToClipboard
		{
			get { return GetString("SuccessfullyCopiedToClipboard"); }
		}

		public string SwitchAnyway
		{
			get { return GetString("SwitchAnyway"); }
		}

		public string SwitchEnvironmentText
		{
			get { return GetString("SwitchEnvironmentText"); }
		}

		public string SwitchOrganizationText
		{
			get { return GetString("SwitchOrganizationText"); }
		}

		public string SyncWork
		{
			get { return GetString("SyncWork"); }
		}

		public string SyncWorkInfoText
		{
			get { return GetString("SyncWorkInfoText"); }
		}

		public string Synced
		{
			get { return GetString("Synced"); }
		}

		public string Syncing
		{
			get { return GetString("Syncing"); }
		}

		public string SystemDefaultText
		{
			get { return GetString("SystemDefaultText"); }
		}

		public string TabKey
		{
			get { return GetString("TabKey"); }
		}

		public string Text
		{
			get { return GetString("Text"); }
		}

		public string ThemeText
		{
			get { return GetString("ThemeText"); }
		}

		public string TryToStartDiagnosticWithMalformedLinkText
		{
			get { return GetString("TryToStartDiagnosticWithMalformedLinkText"); }
		}

		public string Type
		{
			get { return GetString("Type"); }
		}

		public string UnableToFindApplicationForDiagnosticSessionText
		{
			get { return GetString("UnableToFindApplicationForDiagnosticSessionText"); }
		}

		public string UnableToResumePausedAppText
		{
			get { return GetString("UnableToResumePausedAppText"); }
		}

		public string UnableToRunApplicationDueToDependenciesIsDownloading
		{
			get { return GetString("UnableToRunApplicationDueToDependenciesIsDownloading"); }
		}

		public string UnableToRunApplicationDueToMismatchedParameters
		{
			get { return GetString("UnableToRunApplicationDueToMismatchedParameters"); }
		}

		public string UnableToRunApplicationDueToMissingParameters
		{
			get { return GetString("UnableToRunApplicationDueToMissingParameters"); }
		}

		public string UnableToRunApplicationDueToVersion
		{
			get { return GetString("UnableToRunApplicationDueToVersion"); }
		}

		public string UnableToStartApplication
		{
			get { return GetString("UnableToStartApplication"); }
		}

		public string Unfavorize
		{
			get { return GetString("Unfavorize"); }
		}

		public string UnnamedStepName
		{
			get { return GetString("UnnamedStepName"); }
		}

		public string UnresolvedErrors
		{
			get { return GetString("UnresolvedErrors"); }
		}

		public string UpdateText
		{
			get { return GetString("UpdateText"); }
		}

		public string UserCanceledReauthentication
		{
			get { return GetString("UserCanceledReauthentication"); }
		}

		public string UserIsNotSignedIntoOrganizationText
		{
			get { return GetString("UserIsNotSignedIntoOrganizationText"); }
		}

		public string UsernameHintText
		{
			get { return GetString("UsernameHintText"); }
		}

		public string Value
		{
			get { return GetString("Value"); }
		}

		public string Variables
		{
			get { return GetString("Variables"); }
		}

		public string WorkItemsPendingWarning
		{
			get { return GetString("WorkItemsPendingWarning"); }
		}

		public string WorkItemsPendingWarningTitle
		{
			get { return GetString("WorkItemsPendingWarningTitle"); }
		}

		public string WorkItemsSyncingInProgressWarningTitle
		{
			get { return GetString("WorkItemsSyncingInProgressWarningTitle"); }
		}

		public string WorkItemsSyncingLogoutWarning
		{
			get { return GetString("WorkItemsSyncingLogoutWarning"); }
		}

		public string WorkItemsSyncingSwitchEnvironmentWarning
		{
			get { return GetString("WorkItemsSyncingSwitchEnvironmentWarning"); }
		}

		public string WorkItemsSyncingSwitchOrganizationWarning
		{
			get { return GetString("WorkItemsSyncingSwitchOrganizationWarning"); }
		}

		public string TakeOrChoosePicture
		{
			get { return GetString("TakeOrChoosePicture"); }
		}

		public string Camera
		{
			get { return GetString("Camera"); }
		}

		public string SelectCamera
		{
			get { return GetString("SelectCamera"); }
		}

		public string Library
		{
			get { return GetString("Library"); }
		}

		public string Uncategorized
		{
			get { return GetString("Uncategorized"); }
		}

		public string Inbox
		{
			get { return GetString("Inbox"); }
		}

		public string RemoveSubtaskItem
		{
			get { return GetString("RemoveSubtaskItem"); }
		}

		public string Flash
		{
			get { return GetString("Flash"); }
		}

		public string NoDataToShow
		{
			get { return GetString("NoDataToShow"); }
		}

		public string About
		{
			get { return GetString("About"); }
		}

		public string User
		{
			get { return GetString("User"); }
		}

		public string ActiveServer
		{
			get { return GetString("ActiveServer"); }
		}

		public string NoItemSelected
		{
			get { return GetString("NoItemSelected"); }
		}

		public string UploadOrUseCamera
		{
			get { return GetString("UploadOrUseCamera"); }
		}

		public string SelectImage
		{
			get { return GetString("SelectImage"); }
		}

		public string UseCamera
		{
			get { return GetString("UseCamera"); }
		}

		public string ShowDetails
		{
			get { return GetString("ShowDetails"); }
		}

		public string HideDetails
		{
			get { return GetString("HideDetails"); }
		}

		public string WindowsClient
		{
			get { return GetString("WindowsClient"); }
		}

		/// <summary>
		/// The calendar view labels Month, Day, Week, WorkWeek and the Timeline keys are each read
		/// on their own; no label is derived from another.
		/// </summary>
		public string Month
		{
			get { return GetString("Month"); }
		}

		public string Day
		{
			get { return GetString("Day"); }
		}

		public string Week
		{
			get { return GetString("Week"); }
		}

		public string WorkWeek
		{
			get { return GetString("WorkWeek"); }
		}

		public string Timeline
		{
			get { return GetString("Timeline"); }
		}

		public string TimelineWeek
		{
			get { return GetString("TimelineWeek"); }
		}

		public string TimelineMonth
		{
			get { return GetString("TimelineMonth"); }
		}

		public string Version
		{
			get { return GetString("Version"); }
		}

		public string AllRightsReserved
		{
			get { return GetString("AllRightsReserved"); }
		}

		public string PlusNew
		{
			get { return GetString("PlusNew"); }
		}

		public string TheRequiredVersionZebraEMDKService
		{
			get { return GetString("TheRequiredVersionZebraEMDKService"); }
		}

		public string YourInstalledVersionZebraEMDKService
		{
			get { return GetString("YourInstalledVersionZebraEMDKService"); }
		}

		public string ZebraMightHaveLimitedFunctionality
		{
			get { return GetString("ZebraMightHaveLimitedFunctionality"); }
		}

		public string ClearUserSettings
		{
			get { return GetString("ClearUserSettings"); }
		}

		/// <summary>
		/// DaysMode and DayMode, and WeeksMode and WeekMode, are literals that differ by one
		/// letter. Each is read from its own entry.
		/// </summary>
		public string YearsMode
		{
			get { return GetString("YearsMode"); }
		}

		public string MonthsMode
		{
			get { return GetString("MonthsMode"); }
		}

		public string DaysMode
		{
			get { return GetString("DaysMode"); }
		}

		public string WeeksMode
		{
			get { return GetString("WeeksMode"); }
		}

		public string DayMode
		{
			get { return GetString("DayMode"); }
		}

		public string WeekMode
		{
			get { return GetString("WeekMode"); }
		}

		public string Unassigned
		{
			get { return GetString("Unassigned"); }
		}

		public string NoMatchingKey
		{
			get { return GetString("NoMatchingKey"); }
		}

		public string NoMatchingRowFound
		{
			get { return GetString("NoMatchingRowFound"); }
		}

		public string MoreThanOneRowForValue
		{
			get { return GetString("MoreThanOneRowForValue"); }
		}

		public string TurnOffAutoReload
		{
			get { return GetString("TurnOffAutoReload"); }
		}

		public string TurnOffAutoReloadDescription
		{
			get { return GetString("TurnOffAutoReloadDescription"); }
		}

		public string TurnOff
		{
			get { return GetString("TurnOff"); }
		}

		public string KeepSetting
		{
			get { return GetString("KeepSetting"); }
		}

		/// <summary>
		/// Login, the three Login-prefixed keys that follow, and LogIn above are distinct literals,
		/// so each login text comes from its own entry.
		/// </summary>
		public string Login
		{
			get { return GetString("Login"); }
		}

		public string LoginAzure
		{
			get { return GetString("LoginAzure"); }
		}

        public string LoginDomain
        {
			get { return GetString("LoginDomain"); }
		}

        public string LoginFlowUser
        {
			get { return GetString("LoginFlowUser"); }
		}

        public string OfflineAutoReloadQuestionDescription
        {
			get { return GetString("OfflineAutoReloadQuestionDescription"); }
		}

		public string OfflineWorkflows
		{
			get { return GetString("OfflineWorkflows"); }
		}

		public string OpenSettings
		{
			get { return GetString("OpenSettings"); }
		}

		public string UploadImageSize
		{
			get { return GetString("UploadImageSize"); }
		}

		public string SelectAll
		{
			get { return GetString("SelectAll"); }
		}

		public string DeselectAll
		{
			get { return GetString("DeselectAll"); }
		}

		public string EnableAutoReload
		{
			get { return GetString("EnableAutoReload"); }
		}

		public string AutoReloadDisabled
		{
			get { return GetString("AutoReloadDisabled"); }
		}

		public string Last
		{
			get { return GetString("Last"); }
		}

		public string First
		{
			get { return GetString("First"); }
		}

		public string NoContent
		{
			get { return GetString("NoContent"); }
		}

		public string NoFileTypeFound
		{
			get { return GetString("NoFileTypeFound"); }
		}

		public string View
		{
			get { return GetString("View"); }
		}

		public string SearchInDocumentTitle
		{
			get { return GetString("SearchInDocumentTitle"); }
		}

		public string SearchFor
		{
			get { return GetString("SearchFor"); }
		}

		public string Edit
		{
			get { return GetString("Edit"); }
		}

		public string Save
		{
			get { return GetString("Save"); }
		}

		public string AddComment
		{
			get { return GetString("AddComment"); }
		}

		public string ShowMore
		{
			get { return GetString("ShowMore"); }
		}

		public string Show
		{
			get { return GetString("Show"); }
		}

		public string MoreRows
		{
			get { return GetString("MoreRows"); }
		}

		public string ShowMoreComments
		{
			get { return GetString("ShowMoreComments"); }
		}

		public string ShowLessComments
		{
			get { return GetString("ShowLessComments"); }
		}

		public string Export
		{
			get { return GetString("Export"); }
		}

		public string ExportMethodQuestion
		{
			get { return GetString("ExportMethodQuestion"); }
		}

		public string Full
		{
			get { return GetString("Full"); }
		}

		public string CurrentPage
		{
			get { return GetString("CurrentPage"); }
		}

		public string UserNotAdSynced
		{
			get { return GetString("UserNotAdSynced"); }
		}

		public string AdSyncWarning
		{
			get { return GetString("AdSyncWarning"); }
		}

		public string DeviceSettings
		{
			get { return GetString("DeviceSettings"); }
		}

		public string KeyboardCompatibility
		{
			get { return GetString("KeyboardCompatibility"); }
		}

		/// <summary>
		/// ResizePopupPre and ResizePopupPost come back as two separate strings; these getters
		/// insert nothing between them.
		/// </summary>
		public string ResizePopupPre
		{
			get { return GetString("ResizePopupPre"); }
		}

		public string ResizePopupPost
		{
			get { return GetString("ResizePopupPost"); }
		}

		public string KeyboardCompatibilityDesc
		{
			get { return GetString("KeyboardCompatibilityDesc"); }
		}

		public string HelpRequestPlaceholder
		{
			get { return GetString("HelpRequestPlaceholder"); }
		}

		public string HelpRequestHeader
		{
			get { return GetString("HelpRequestHeader"); }
		}

		public string HelpRequestSuccessMessage
		{
			get { return GetString("HelpRequestSuccessMessage"); }
		}

		/// <summary>
		/// The Size* labels are looked up one by one. SizeSelect and the fixed sizes share no key,
		/// and none carries a numeric value.
		/// </summary>
		public string SizeSmall 
		{
			get { return GetString("SizeSmall"); }
		}

		public string SizeMedium 
		{
			get { return GetString("SizeMedium"); }
		}

		public string SizeLarge 
		{
			get { return GetString("SizeLarge"); }
		}

		public string SizeActualSize 
		{
			get { return GetString("SizeActualSize"); }
		}

		public string SizeSelect 
		{
			get { return GetString("SizeSelect"); }
		}

		public string TargetImageSize
		{
			get { return GetString("TargetImageSize"); }
		}

		public string UserDefinedSize
		{
			get { return GetString("UserDefinedSize"); }
		}

		/// <summary>
		/// The HelpRequest status labels each map to their own key; nothing here ties them to the
		/// state of a request.
		/// </summary>
		public string HelpRequestTaken 
		{
			get { return GetString("HelpRequestTaken"); }
		}

		public string HelpRequestError
		{
			get { return GetString("HelpRequestError"); }
		}

		public string HelpRequestSentBack
		{
			get { return GetString("HelpRequestSentBack"); }
		}

		public string HelpRequestWaitingForResponse
		{
			get { return GetString("HelpRequestWaitingForResponse"); }
		}

		public string HelpRequestInProgress
		{
			get { return GetString("HelpRequestInProgress"); }
		}

		public string HelpRequestSentBackStatus
		{
			get { return GetString("HelpRequestSentBackStatus"); }
		}

		public string HelpRequestRetriedWithErrors
		{
			get { return GetString("HelpRequestRetriedWithErrors"); }
		}

		public string HelpRequestCancelled
		{
			get { return GetString("HelpRequestCancelled"); }
		}

		public string Response
		{
			get { return GetString("Response"); }
		}

		public string CorruptedPicture
		{
			get { return GetString("CorruptedPicture"); }
		}

		public string DeleteOfflineTransactionHeader
		{
			get { return GetString("DeleteOfflineTransactionHeader"); }
		}

		public string DeleteOfflineTransactionMessage
		{
			get { return GetString("DeleteOfflineTransactionMessage"); }
		}

		public string NoTransactionName
		{
			get { return GetString("NoTransactionName"); }
		}

		public string Date
		{
			get { return GetString("Date"); }
		}

		public string Calendar
		{
			get { return GetString("Calendar"); }
		}

		public string Favs
		{
			get { return GetString("Favs"); }
		}

		public string Prio
		{
			get { return GetString("Prio"); }
		}

		public string Disconnect
		{
			get { return GetString("Disconnect"); }
		}

		public string SystemCredentials
		{
			get { return GetString("SystemCredentials"); }
		}

		/// <summary>
		/// Returned on its own; this getter does not append it to a count or to other row text.
		/// </summary>
		public string RowSelectedPostFix
		{
			get { return GetString("RowSelectedPostFix"); }
		}

		public string OpenIDConnect
		{
			get { return GetString("OpenIDConnect"); }
		}

		public string OrLowerCase
		{
			get { return GetString("OrLowerCase"); }
		}

		public string MicrosoftDomainAccount
		{
			get { return GetString("MicrosoftDomainAccount"); }
		}

		public string MicrosoftAzureAD
		{
			get { return GetString("MicrosoftAzureAD"); }
		}

		public string Client
		{
			get { return GetString("Client"); }
		}

		public string SaveChanges
		{
			get { return GetString("SaveChanges"); }
		}

		public string AutomaticLoadingInactive
		{
			get { return GetString("AutomaticLoadingInactive"); }
		}

		public string ShowAllRows
		{
			get { return GetString("ShowAllRows"); }
		}

		public string UnsavedChanges
		{
			get { return GetString("UnsavedChanges"); }
		}

		public string UnsavedPortlet
		{
			get { return GetString("UnsavedPortlet"); }
		}

		public string ContinueOrLose
		{
			get { return GetString("ContinueOrLose"); }
		}

		public string UseFrontCameraIfAvailable
		{
			get { return GetString("UseFrontCameraIfAvailable"); }
		}

		public string EmptyUrl
		{
			get { return GetString("EmptyUrl"); }
		}

		public string EmptyMimeType
		{
			get { return GetString("EmptyMimeType"); }
		}

		/// <summary>
		/// This FileNotFound reads the plain key FileNotFound. GetFileNotFound below reads
		/// FlowServerFailureReason.FileNotFound through GenerateMessage, so the two may return
		/// different text, and only the method formats arguments.
		/// </summary>
		public string FileNotFound
		{
			get { return GetString("FileNotFound"); }
		}

		public string Downloading
		{
			get { return GetString("Downloading"); }
		}

		public string TapToDownload
		{
			get { return GetString("TapToDownload"); }
		}

		public string ServerInfo
		{
			get { return GetString("ServerInfo"); }
		}

		public string StartExecutionQuestion
		{
			get { return GetString("StartExecutionQuestion"); }
		}

		public string AwaitingExecution
		{
			get { return GetString("AwaitingExecution"); }
		}

		public string StartWork
		{
			get { return GetString("StartWork"); }
		}

		public string FinishWork
		{
			get { return GetString("FinishWork"); }
		}

		public string LogPoint
		{
			get { return GetString("LogPoint"); }
		}

		public string Create
		{
			get { return GetString("Create"); }
		}

		public string Finished
		{
			get { return GetString("Finished"); }
		}

		public string InboxNoLongerAvailable
		{
			get { return GetString("InboxNoLongerAvailable"); }
		}

		public string ExternalPermissionMissing
		{
			get { return GetString("ExternalPermissionMissing"); }
		}

		public string InvalidUri
		{
			get { return GetString("InvalidUri"); }
		}

		public string MissingConfiguration
		{
			get { return GetString("MissingConfiguration"); }
		}

		public string RequestedAppNotInstalledError
		{
			get { return GetString("RequestedAppNotInstalledError"); }
		}

		public string NoTransactions
		{
			get { return GetString("NoTransactions"); }
		}

		public string More
		{
			get { return GetString("More"); }
		}

		public string Restart
		{
			get { return GetString("Restart"); }
		}

		public string Loading
		{
			get { return GetString("Loading"); }
		}

		public string EnableGpsTitle
		{
			get { return GetString("EnableGpsTitle"); }
		}

		public string EnableGpsQuestion
		{
			get { return GetString("EnableGpsQuestion"); }
		}

		public string Position
		{
			get { return GetString("Position"); }
		}

		public string GpsPermissionMissing
		{
			get { return GetString("GpsPermissionMissing"); }
		}

		public string GpsPositionMissing
		{
			get { return GetString("GpsPositionMissing"); }
		}

		public string Run
		{
			get { return GetString("Run"); }
		}

		public string Paused
		{
			get { return GetString("Paused"); }
		}

		public string ScannerSettings
		{
			get { return GetString("ScannerSettings"); }
		}

		public string OfflineTransactionsHaveErrors
		{
			get { return GetString("OfflineTransactionsHaveErrors"); }
		}

		public string NotificationSomethingWentWrong
		{
			get { return GetString("NotificationSomethingWentWrong"); }
		}

		public string ServerProblemOccurred
		{
			get { return GetString("ServerProblemOccurred"); }
		}

		public string FailedContactServer
		{
			get { return GetString("FailedContactServer"); }
		}

		public string ReduceImageSizeTitle
		{
			get { return GetString("ReduceImageSizeTitle"); }
		}

		public string Clear
		{
			get { return GetString("Clear"); }
		}

		public string ScrollBarSizeText
		{
			get { return GetString("ScrollBarSizeText"); }
		}

		public string ClearSignatureTitle
		{
			get { return GetString("ClearSignatureTitle"); }
		}

		public string ClearSignatureQuestion
		{
			get { return GetString("ClearSignatureQuestion"); }
		}

		public string InvalidAddress
		{
			get { return GetString("InvalidAddress"); }
		}

		public string ServerNfcInfoMessage
		{
			get { return GetString("ServerNfcInfoMessage"); }
		}

        public string ShowWorkflowAnimations
        {
			get { return GetString("ShowWorkflowAnimations"); }
		}

        public string AddFile
        {
			get { return GetString("AddFile"); }
		}

        public string GPSPositionInCameraSetting
        {
			get { return GetString("GPSPositionInCameraSetting"); }
		}

        public string SoundOnCheckpointSetting
        {
			get { return GetString("SoundOnCheckpointSetting"); }
		}

        public string SoundOnErrorSetting
        {
			get { return GetString("SoundOnErrorSetting"); }
		}

        public string VibrationOnErrorSetting
        {
			get { return GetString("VibrationOnErrorSetting"); }
		}

        public string KeepAliveConnectionSetting
        {
			get { return GetString("KeepAliveConnectionSetting"); }
		}

        /// <summary>
        /// PreferencesUpdated and PreferenceUpdateFailed differ in plural form as well as meaning;
        /// each literal must match its entry as written.
        /// </summary>
        public string PreferencesUpdated
        {
			get { return GetString("PreferencesUpdated"); }
		}

        public string PreferenceUpdateFailed
        {
			get { return GetString("PreferenceUpdateFailed"); }
		}

        /// <summary>
        /// The Ble* labels are plain lookups like the rest and hold no connection state; each read
        /// just returns the entry for its literal.
        /// </summary>
        public string BleConnecting
        {
			get { return GetString("BleConnecting"); }
		}

        public string BleUnconnected
        {
			get { return GetString("BleUnconnected"); }
		}

        public string BleLostConnection
        {
			get { return GetString("BleLostConnection"); }
		}

        public string BleConnectedTo
        {
			get { return GetString("BleConnectedTo"); }
		}

        public string BleSelectDevice
        {
			get { return GetString("BleSelectDevice"); }
		}

        public string BleNoDeviceSelected
        {
			get { return GetString("BleNoDeviceSelected"); }
		}

        public string BleUnavailable
        {
			get { return GetString("BleUnavailable"); }
		}

        public string BleNoDevicesAvailable
        {
			get { return GetString("BleNoDevicesAvailable"); }
		}

        public string MissingRequiredPermission
        {
			get { return GetString("MissingRequiredPermission"); }
		}

        public string BleFailedToConnect
        {
			get { return GetString("BleFailedToConnect"); }
		}

        public string GatewayAuthFailure
        {
			get { return GetString("GatewayAuthFailure"); }
		}

        public string MissingCameraAccess
        {
			get { return GetString("MissingCameraAccess"); }
		}

        public string MissingPhotoLibraryAccess
        {
			get { return GetString("MissingPhotoLibraryAccess"); }
		}

        public string ErrorReadingFile
        {
			get { return GetString("ErrorReadingFile"); }
		}        

        /// <summary>
        /// The block-bodied getters from here on behave the same as the single-line ones: one
        /// GetString call with the literal and no formatting.
        /// </summary>
        public string AutoFocusInputFieldTitle
		{
			get
			{
				return GetString("AutoFocusInputFieldTitle");
			}			
		}

		public string AutoFocusInputFieldDesc
		{
			get
			{
				return GetString("AutoFocusInputFieldDesc");
			}			
		}

        public string ServerName
		{
			get { return GetString("ServerName"); }
		}

		public string ServerVersion
		{
			get { return GetString("ServerVersion"); }
		}

		public string AppVersion
		{
			get { return GetString("AppVersion"); }
		}

		public string ServerAddress
		{
			get { return GetString("ServerAddress"); }
		}

		public string ExternalAuthenticationError
		{
			get { return GetString("ExternalAuthenticationError"); }
		}

		public string ExternalAuthenticationBrowserError
		{
			get { return GetString("ExternalAuthenticationBrowserError"); }
		}

		public string StaticTextFocusableText
		{
			get
			{
				return GetString("StaticTextFocusableText");
			}			
		}

		public string StaticTextFocusableDescText
		{
			get
			{
				return GetString("StaticTextFocusableDescText");
			}			
		}

		public string FullscreenModeText
		{
			get
			{
				return GetString("FullscreenModeText");
			}			
		}

		public string UserStepExpandedPerDefaultText
		{
			get
			{
				return GetString("UserStepExpandedPerDefaultText");
			}			
		}

		public string ExpandUserStepText
		{
			get
			{
				return GetString("ExpandUserStepText");
			}			
		}

		public string CollapseUserStepText
		{
			get
			{
				return GetString("CollapseUserStepText");
			}			
		}

		public string UserStepExpandedPerDefaultDescText
		{
			get
			{
				return GetString("UserStepExpandedPerDefaultDescText");
			}			
		}

		public string GridSettingsName
		{
			get
			{
				return GetString("GridSettingsName");
			}			
		}

		public string GridRowsPerPageText
		{
			get
			{
				return GetString("GridRowsPerPageText");
			}			
		}

		public string ScannerListenerText
		{
			get
			{
				return GetString("ScannerListenerText");
			}			
		}

		public string BarcodePreSuffixText
		{
			get
			{
				return GetString("BarcodePreSuffixText");
			}			
		}

		public string EnterListenerModeText
		{
			get
			{
				return GetString("EnterListenerModeText");
			}			
		}

		public string PreSuffixListenerModeText
		{
			get
			{
				return GetString("PreSuffixListenerModeText");
			}			
		}

		/// <summary>
		/// The Character* labels return text from the lookup, not the characters themselves;
		/// nothing here produces a separator character.
		/// </summary>
		public string CharacterSemicolonText
		{
			get
			{
				return GetString("CharacterSemicolonText");
			}			
		}

		public string CharacterCurlyBracketText
		{
			get
			{
				return GetString("CharacterCurlyBracketText");
			}			
		}

		public string CharacterCommaText
		{
			get
			{
				return GetString("CharacterCommaText");
			}			
		}

		public string CharacterPipeText
		{
			get
			{
				return GetString("CharacterPipeText");
			}			
		}

		public string NoneListenerModeText
		{
			get
			{
				return GetString("NoneListenerModeText");
			}			
		}

		public string CameraCaptureImageText
		{
			get
			{
				return GetString("CameraCaptureImageText");
			}			
		}

		public string CameraAccessBlockedText
		{
			get
			{
				return GetString("CameraAccessBlockedText");
			}			
		}

		public string EnableCameraPermissionsText
		{
			get
			{
				return GetString("EnableCameraPermissionsText");
			}			
		}

		public string NoCamerasText
		{
			get
			{
				return GetString("NoCamerasText");
			}			
		}

		public string CameraRetakeImageText
		{
			get
			{
				return GetString("CameraRetakeImageText");
			}			
		}

		public string FileNotImageText
		{
			get
			{
				return GetString("FileNotImageText");
			}			
		}

		public string DownloadFileText
		{
			get
			{
				return GetString("DownloadFileText");
			}			
		}

		public string AuthenticationProgressMessageText
		{
			get
			{
				return GetString("AuthenticationProgressMessageText");
			}			
		}

		public string Add
		{
			get
			{
				return GetString("Add");
			}			
		}

		public string FileDropAreaText
		{
			get
			{
				return GetString("FileDropAreaText");
			}			
		}

		public string Browse
		{
			get
			{
				return GetString("Browse");
			}			
		}

		public string InvalidImageText
		{
			get
			{
				return GetString("InvalidImageText");
			}			
		}

		public string NoDataAvailableText
		{
			get
			{
				return GetString("NoDataAvailableText");
			}			
		}

		public string Undo
		{
			get
			{
				return GetString("Undo");
			}			
		}

		public string Exit
		{
			get
			{
				return GetString("Exit");
			}			
		}

		public string UpdateMenuText
		{
			get
			{
				return GetString("UpdateMenuText");
			}			
		}

		public string VersionInformationText
		{
			get
			{
				return GetString("VersionInformationText");
			}			
		}

		public string SupportedKeysAndUserActionsText
		{
			get
			{
				return GetString("SupportedKeysAndUserActionsText");
			}			
		}

		public string HomeKeyBindsText
		{
			get
			{
				return GetString("HomeKeyBindsText");
			}			
		}

		public string NavigateMenuUpText
		{
			get
			{
				return GetString("NavigateMenuUpText");
			}			
		}

		public string NavigateMenuDownText
		{
			get
			{
				return GetString("NavigateMenuDownText");
			}			
		}

		public string NavigateWorkflowLeftText
		{
			get
			{
				return GetString("NavigateWorkflowLeftText");
			}			
		}

		public string NavigateWorkflowRightText
		{
			get
			{
				return GetString("NavigateWorkflowRightText");
			}			
		}

		public string OpenWorkflowContextualMenuText
		{
			get
			{
				return GetString("OpenWorkflowContextualMenuText");
			}			
		}

		public string ToggleSearchText
		{
			get
			{
				return GetString("ToggleSearchText");
			}			
		}

		public string CloseHelpText
		{
			get
			{
				return GetString("CloseHelpText");
			}			
		}

		public string StartWorkflowText
		{
			get
			{
				return GetString("StartWorkflowText");
			}			
		}

		/// <summary>
		/// InboxKeyBinds and AppKeyBinds lack the Text suffix used by their neighbours. The literal
		/// still equals the property name, so the key is InboxKeyBinds as written.
		/// </summary>
		public string InboxKeyBinds
		{
			get
			{
				return GetString("InboxKeyBinds");
			}			
		}

		public string SwitchFilterTabLeftText
		{
			get
			{
				return GetString("SwitchFilterTabLeftText");
			}			
		}

		public string SwitchFilterTabRightText
		{
			get
			{
				return GetString("SwitchFilterTabRightText");
			}			
		}

		public string NavigateInboxItemsUpText
		{
			get
			{
				return GetString("NavigateInboxItemsUpText");
			}			
		}

		public string NavigateInboxItemsDownText
		{
			get
			{
				return GetString("NavigateInboxItemsDownText");
			}			
		}

		public string OpenSearchText
		{
			get
			{
				return GetString("OpenSearchText");
			}			
		}

		public string OpenCalendarText
		{
			get
			{
				return GetString("OpenCalendarText");
			}			
		}

		public string AppKeyBinds
		{
			get
			{
				return GetString("AppKeyBinds");
			}			
		}

		public string NavigateComponentsText
		{
			get
			{
				return GetString("NavigateComponentsText");
			}			
		}

		public string SelectItemInListText
		{
			get
			{
				return GetString("SelectItemInListText");
			}			
		}

		public string MoveToDefaultNextStepText
		{
			get
			{
				return GetString("MoveToDefaultNextStepText");
			}			
		}

		public string NavigateItemsInListsText
		{
			get
			{
				return GetString("NavigateItemsInListsText");
			}			
		}

		public string NavigateNextTablePageText
		{
			get
			{
				return GetString("NavigateNextTablePageText");
			}			
		}

		public string NavigatePreviousTablePageText
		{
			get
			{
				return GetString("NavigatePreviousTablePageText");
			}			
		}

		/// <summary>
		/// ToggleSearchTable and ToggleSearchText above are separate keys, even though their names
		/// differ only in the last word.
		/// </summary>
		public string ToggleSearchTable
		{
			get
			{
				return GetString("ToggleSearchTable");
			}			
		}

		public string SelectAndExecuteText
		{
			get
			{
				return GetString("SelectAndExecuteText");
			}			
		}

		public string PauseWorkflowText
		{
			get
			{
				return GetString("PauseWorkflowText");
			}			
		}

		public string ExitWorkflowText
		{
			get
			{
				return GetString("ExitWorkflowText");
			}			
		}

		public string CloseDialogText
		{
			get
			{
				return GetString("CloseDialogText");
			}			
		}

		public string DisplayDateText
		{
			get
			{
				return GetString("DisplayDateText");
			}			
		}

		public string GoToPreviousControlText
		{
			get
			{
				return GetString("GoToPreviousControlText");
			}			
		}

		public string ListSelectionTotalItemsText
		{
			get
			{
				return GetString("ListSelectionTotalItemsText");
			}			
		}

		public string GoToNextDateMonthText
		{
			get
			{
				return GetString("GoToNextDateMonthText");
			}			
		}

		public string GoToPreviousDateMonthText
		{
			get
			{
				return GetString("GoToPreviousDateMonthText");
			}			
		}

		public string ScanPairingBarcode
		{
			get
			{
				return GetString("ScanPairingBarcode");
			}			
		}

		public string BluetoothScanner
		{
			get
			{
				return GetString("BluetoothScanner");
			}			
		}

		public string DisconnectingFromScanner
		{
			get
			{
				return GetString("DisconnectingFromScanner");
			}			
		}

		public string SerialNo
		{
			get
			{
				return GetString("SerialNo");
			}			
		}

		public string ConnectingToScanner
		{
			get
			{
				return GetString("ConnectingToScanner");
			}			
		}

		public string BluetoothScannerConnected
		{
			get
			{
				return GetString("BluetoothScannerConnected");
			}			
		}

		public string DisconnectedFromBluetoothScanner
		{
			get
			{
				return GetString("DisconnectedFromBluetoothScanner");
			}			
		}

		public string ExternalScanners
		{
			get
			{
				return GetString("ExternalScanners");
			}			
		}

		public string Connected
		{
			get
			{
				return GetString("Connected");
			}			
		}

		public string ZebraScanner
		{
			get
			{
				return GetString("ZebraScanner");
			}			
		}

		public string NoBlePermission
		{
			get
			{
				return GetString("NoBlePermission");
			}			
		}

		public string BleDisconnect
		{
			get
			{
				return GetString("BleDisconnect");
			}			
		}

		public string PerformanceMeasurementModeText
		{
			get
			{
				return GetString("PerformanceMeasurementModeText");
			}			
		}

		public string PerformanceMeasurementModeDescText
		{
			get
			{
				return GetString("PerformanceMeasurementModeDescText");
			}			
		}

		/// <summary>
		/// Last plain label. A new label follows the same pattern, a getter passing its literal to
		/// GetString, and needs no registration, unlike failure reasons.
		/// </summary>
		public string ConnectorHttpRequestTimeoutText
		{
			get
			{
				return GetString("ConnectorHttpRequestTimeoutText");
			}			
		}

		public string ConnectorHttpRequestTimeoutDescText
		{
			get
			{
				return GetString("ConnectorHttpRequestTimeoutDescText");
			}			
		}
		

        /// <summary>
        /// Failure-reason messages start here. Each Get* method passes its own reason and its
        /// arguments straight to GenerateMessage. Because of params, callers may list values, pass
        /// an object[], or pass the string[] from the indexer's delegate, which arrives as args
        /// itself. A single null argument arrives as a null array, which GenerateMessage replaces
        /// with an empty one.
        /// </summary>
        public string GetServerCrush(params object[] args)
        {
            return GenerateMessage(FlowServerFailureReason.ServerCrush, args);
        }
        /// <summary>
        /// Called with no arguments, args is empty, so the stored text must contain no {0}-style
        /// placeholder, or the call throws the wrapped exception from GenerateMessage.
        /// </summary>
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
        /// <summary>
        /// The reason passed here selects the text. A copied method that keeps another reason would
        /// return that reason's message under this method's name.
        /// </summary>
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
        /// <summary>
        /// Public like the rest, so these methods can be called directly without the indexer, and
        /// they work even for a reason whose registration is absent.
        /// </summary>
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
        /// <summary>
        /// Same forwarding pattern: no formatting logic lives in the Get* methods themselves, so
        /// any change to how messages are built belongs in GenerateMessage.
        /// </summary>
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
        /// <summary>
        /// Arguments are forwarded unchanged. Their count and order must match the placeholders in
        /// the stored text for this reason.
        /// </summary>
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
        /// <summary>
        /// The method name uses the enum member's spelling, and the key is built from that member,
        /// giving FlowServerFailureReason.WorkflowDoesntExist as the lookup key.
        /// </summary>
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
        public string GetNoFoldersExistInDatabase(params object[] args)
        {
            return GenerateMessage(FlowServerFailureReason.NoFoldersExistInDatabase, args);
        }
        public string GetUnpublishedWorkflows(params object[] args)
        {
            return GenerateMessage(FlowServerFailureReason.UnpublishedWorkflows, args);
        }
        public string GetApplicationPackageFolderIsLocked(params object[] args)
        {
            return GenerateMessage(FlowServerFailureReason.ApplicationPackageFolderIsLocked, args);
        }
        public string GetInvalidCommonSecret(params object[] args)
        {
            return GenerateMessage(FlowServerFailureReason.InvalidCommonSecret, args);
        }
        public string GetAccountLockedOut(params object[] args)
        {
            return GenerateMessage(FlowServerFailureReason.AccountLockedOut, args);
        }
        /// <summary>
        /// Like every Get* method, this throws only what GenerateMessage throws: GetString failures
        /// unwrapped, formatting failures wrapped.
        /// </summary>
        public string GetConcurrentSessionLimitReached(params object[] args)
        {
            return GenerateMessage(FlowServerFailureReason.ConcurrentSessionLimitReached, args);
        }
        public string GetBasicAuthenticationRequired(params object[] args)
        {
            return GenerateMessage(FlowServerFailureReason.BasicAuthenticationRequired, args);
        }
        public string GetExternalExchangeFailure(params object[] args)
        {
            return GenerateMessage(FlowServerFailureReason.ExternalExchangeFailure, args);
        }
        public string GetConnectorExternalAuthenticationFailure(params object[] args)
        {
            return GenerateMessage(FlowServerFailureReason.ConnectorExternalAuthenticationFailure, args);
        }
        public string GetProcessNotFound(params object[] args)
        {
            return GenerateMessage(FlowServerFailureReason.ProcessNotFound, args);
        }
        /// <summary>
        /// Reads FlowServerFailureReason.FileNotFound, not the plain FileNotFound key read by the
        /// property of the same name above.
        /// </summary>
        public string GetFileNotFound(params object[] args)
        {
            return GenerateMessage(FlowServerFailureReason.FileNotFound, args);
        }
		/// <summary>
		/// Last reason method. Like the others it only forwards, and the indexer reaches it through
		/// the AccessDeniedDueToNetworkRestrictions registration.
		/// </summary>
		public string GetAccessDeniedDueToNetworkRestrictions(params object[] args)
		{
			return GenerateMessage(FlowServerFailureReason.AccessDeniedDueToNetworkRestrictions, args);
		}

		/// <summary>
		/// Resolves a reason's text and fills its placeholders. The key comes from
		/// GetStringNameForReason, the text from GetString, and string.Format substitutes args by
		/// position. Any exception from formatting is rethrown as a plain Exception naming the text
		/// and arguments, with the original kept as InnerException. Exceptions from GetString
		/// itself are not wrapped, because that call sits outside the try.
		/// </summary>
		private string GenerateMessage(FlowServerFailureReason reason, params object[] args)
		{
            // A caller passing null, for example GetServerCrush(null), arrives here as a null
            // array. Replacing it with an empty array means string.Format and args.Length below
            // never receive a null argument array.
            args = args ?? new object[] { };
            // For AccessDenied the key is FlowServerFailureReason.AccessDenied. The variable
            // receives the fetched format text, which string.Format uses as its pattern.
            var stringName = GetString(GetStringNameForReason(reason));
            try
            {
                // Arguments fill {0}, {1} and so on by position: the text 'Step {0} of {1}' with
                // args { 2, 5 } yields 'Step 2 of 5'. Extra arguments are ignored. A placeholder
                // index with no argument, such as {1} with args { 2 }, throws FormatException, and
                // a null text throws ArgumentNullException.
                return string.Format(stringName, args);
            }
            catch (Exception ex)
            {
                // Builds the argument list for the message. Empty args gives "none"; otherwise the
                // values are joined, so args { 2, "x" } gives "2, x". string.Join writes a null
                // element as an empty string.
                string argsString = args.Length == 0 ? "none" : string.Join(", ", args);
                // Catching Exception covers FormatException, ArgumentNullException and anything
                // thrown while an argument formats itself. The new message carries the text and
                // arguments, and ex stays as InnerException with the original stack trace.
                throw new Exception($"Translations string format exception. String: '{stringName}'. Args: {argsString}.", ex);
            }
		}

		/// <summary>
		/// Builds the lookup key shared by all failure reasons: the enum type name, a dot, then the
		/// member's name, for example FlowServerFailureReason.ServerCrush. Because it is public and
		/// static, other code can compute the same key without an instance.
		/// </summary>
		public static string GetStringNameForReason(FlowServerFailureReason reason)
		{ 
			// Interpolation calls the enum's ToString, which gives the member name for a defined
			// value; a value with no named member formats as its number, so its key would end in
			// digits.
			return $"{nameof(FlowServerFailureReason)}.{reason}"; 
		}
	}
}
