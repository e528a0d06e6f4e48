/*
 * Plain data contracts passed between the portal and the server, grouped by namespace. They cover
 * server info, languages, custom properties, users, roles and role trees, OpenID settings, failure
 * reasons, workflow metadata, sessions, portal workflow lists, query paging, search and sort,
 * tables, and data-source workflow requests and responses. The classes hold no logic beyond a few
 * constructor defaults and computed properties, so most strings and collections stay null unless a
 * constructor sets them. Types nest into one another: a SharedSession carries Administration role
 * trees and custom properties, and a SharedDataSourceWorkflowRequest carries a SharedTable input,
 * SharedQuerySettings and external credentials, answered by a SharedDataSourceWorkflowResponse.
 * Enums without explicit values number their members from 0 in declaration order, so the first
 * member is the default of any unset field of that type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Elberix.Flow.Client.Portal2.Server.Communication
{
    #region Portal info

    public class SharedServerInfo
    {
        /// <summary>
        /// Only Features, AzureClientId and AzureTenant start as empty strings, and only
        /// NcAssemblyVersion gets an object; InstallationName, ServerAddress, Languages,
        /// OpenIdConfiguration and the help fields stay null until assigned.
        /// </summary>
        public SharedServerInfo()
        {
            Features = "";

            AzureClientId = "";
            AzureTenant = "";

            // The four VersionXPosition properties read and write through this object, so they
            // fail if NcAssemblyVersion is set to null. Assigning a new NcAssemblyVersion later
            // discards values written through them earlier.
            NcAssemblyVersion = new();
        }

        public int VersionFirstPosition
        {
            get { return NcAssemblyVersion.Major; }
            // A value of 0 is stored as 6 and any other value as given. Setting 0 makes the getter
            // return 6, and setting 7 returns 7, so writing 0 never reads back as 0.
            set { NcAssemblyVersion.Major = value == 0 ? 6 : value; }
        }

        public int VersionSecondPosition
        {
            get { return NcAssemblyVersion.Minor; }
            set { NcAssemblyVersion.Minor = value; }
        }

        public int VersionThirdPosition
        {
            // The third position maps to Revision and the fourth to Build. Positions 6, 1, 2, 3
            // therefore give Major 6, Minor 1, Revision 2 and Build 3.
            get { return NcAssemblyVersion.Revision; }
            set { NcAssemblyVersion.Revision = value; }
        }

        public int VersionFourthPosition
        {
            get { return NcAssemblyVersion.Build; }
            set { NcAssemblyVersion.Build = value; }
        }

        public string InstallationName { get; set; }
        public SharedAssemblyVersion NcAssemblyVersion { get; set; }
        public string ServerAddress { get; set; }
        public string WebAuthenticatorAddress { get; set; }
        public List<Administration.SharedLanguage> Languages { get; set; }
        public string HelpLink { get; set; }
        public string HelpLinkDescription { get; set; }
        public string HelpEmailAddress { get; set; }
        public string AzureClientId { get; set; }
        public string AzureTenant { get; set; }
        public bool AzureIncludeDomain { get; set; }
        public string Features { get; set; }
        public Administration.SharedUltimateOpenIdConfiguration OpenIdConfiguration { get; set; }
    }

    #endregion Portal info
}

namespace ElbeRix.Flow.Communication.DC.Portal
{
    /// <summary>
    /// Used as SharedPortalInputVariableModel.VariableType; Simple is 0 and the default when unset.
    /// </summary>
    public enum SharedPortalVariableType
    {
        Simple,
        Record,
        Table,
        Tuple
    }
}

namespace Elberix.Flow.Client.Portal2.Server.Communication.Administration
{
    #region SharedLanguage

    public class SharedLanguage
    {
        public SharedLanguage()
        {
        }

        public SharedLanguage(string code, string name)
        {
            Code = code;
            Name = name;
        }

        /// <summary>
        /// Each call builds a new instance, so a caller can change the returned object without
        /// affecting other callers.
        /// </summary>
        public static SharedLanguage English()
        {
            return new SharedLanguage("en", "English");
        }

        /// <summary>
        /// Neither Code nor Name is checked, and the parameterless constructor leaves both null.
        /// </summary>
        [SharedFriendlyName("Language")]
        public string Code { get; set; }

        public string Name { get; set; }
    }

    #endregion SharedLanguage

    #region Session Details

    public class SharedCustomProperty
    {
        public SharedCustomProperty()
        {
        }

        /// <summary>
        /// Copies all five arguments as given, with no null or format checks.
        /// </summary>
        public SharedCustomProperty(string name, SharedCustomPropertyType type, string columns, SharedCustomPropertyScope scope,
            string value)
        {
            Name = name;
            Type = type;
            Columns = columns;
            Scope = scope;
            Value = value;
        }

        public string Name { get; set; }
        public SharedCustomPropertyType Type { get; set; }
        public string Columns { get; set; }
        public SharedCustomPropertyScope Scope { get; set; }
        public string Value { get; set; }
    }

    public class SharedCustomUserProperty
    {
        public SharedCustomUserProperty()
        {
        }

        public SharedCustomUserProperty(int id, string name, string login, SharedCustomPropertyType type, string value)
        {
            Id = id;
            Name = name;
            Login = login;
            Type = type;
            Value = value;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Login { get; set; }
        public SharedCustomPropertyType Type { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Neither constructor sets CustomProperty, so it stays null until assigned.
        /// </summary>
        public SharedCustomProperty CustomProperty { get; set; }
    }

    #endregion Session Details

    #region Custom Property Details

    /// <summary>
    /// Text is 0, so an unset Type reads as Text.
    /// </summary>
    public enum SharedCustomPropertyType
    {
        Text,
        Table
    }

    /// <summary>
    /// Global is 0, so an unset Scope reads as Global.
    /// </summary>
    public enum SharedCustomPropertyScope
    {
        Global,
        User
    }

    #endregion Custom Property Details

    #region shared user

    public class SharedPublicUserInformation
    {
        public string UserId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public bool Active { get; set; }
    }

    #endregion shared user

    #region Shared system information

    public class SharedSystemUser
    {
        public string System { get; set; }
        public string User { get; set; }
    }

    #endregion Shared system information

    #region Role 

    public class SharedRole
    {
        [SharedFriendlyName("Role ID")]
        public string Path { get; set; }
        [SharedFriendlyName("Name")]
        public string DisplayName { get; set; }
        /// <summary>
        /// Roles nest through Children, which is null by default. Code walking the tree must treat
        /// a null list as a leaf, and nothing here limits depth or prevents cycles.
        /// </summary>
        public List<SharedRole> Children { get; set; }

        public SharedRole()
        {
        }
    }

    #endregion Role 

    #region RoleTree 

    public class SharedRoleTree
    {
        [SharedFriendlyName("Group ID")]
        public string Name { get; set; }
        [SharedFriendlyName("Group Name")]
        public string DisplayName { get; set; }
        [SharedFriendlyName("Inherit Children")]
        public bool InheritChildren { get; set; }
        /// <summary>
        /// Null until assigned; the class has no constructor that creates it.
        /// </summary>
        public List<SharedRole> Roles { get; set; }

        public override string ToString()
        {
            // Returns DisplayName as it stands, which is null when it was never set.
            return DisplayName;
        }
    }

    #endregion RoleTree 

    #region OpenIdConfiguration

    public class SharedUltimateOpenIdConfiguration
    {
        /// <summary>
        /// Copies each of the fifteen arguments into the matching property without validation;
        /// ClockSkew is stored as given, even if negative.
        /// </summary>
        public SharedUltimateOpenIdConfiguration(
            string authorityUrl,
            string clientId,
            string scope,
            AuthenticationFlow authenticationFlow,
            bool doNotRequireAuthorizationCodeHash,
            bool doNotRequireAccessTokenHash,
            bool doNotValidateDiscoveryEndpoints,
            bool doNotValidateIssuerName,
            string userNameClaimsKey,
            bool isActive,
            bool excludeDomain,
            bool allowUserPasswordLogin,
            string? extraQueryParams,
            int clockSkew,
            bool ephemeralBrowserSession)
        {
            AuthorityUrl = authorityUrl;
            ClientId = clientId;
            Scope = scope;
            AuthenticationFlow = authenticationFlow;
            DoNotRequireAuthorizationCodeHash = doNotRequireAuthorizationCodeHash;
            DoNotRequireAccessTokenHash = doNotRequireAccessTokenHash;
            DoNotValidateDiscoveryEndpoints = doNotValidateDiscoveryEndpoints;
            DoNotValidateIssuerName = doNotValidateIssuerName;
            UserNameClaimsKey = userNameClaimsKey;
            IsActive = isActive;
            ExcludeDomain = excludeDomain;
            AllowUserPasswordLogin = allowUserPasswordLogin;
            ExtraQueryParams = extraQueryParams;
            ClockSkew = clockSkew;
            EphemeralBrowserSession = ephemeralBrowserSession;
        }

        [SharedFriendlyName("Authority Address")]
        public string AuthorityUrl { get; set; }

        [SharedFriendlyName("Client ID")]
        public string ClientId { get; set; }

        [SharedFriendlyName("Scope")]
        public string Scope { get; set; }

        [SharedFriendlyName("Authentication Flow")]
        public AuthenticationFlow AuthenticationFlow { get; set; }

        [SharedFriendlyName("Do Not Require Authorization Code Hash")]
        public bool DoNotRequireAuthorizationCodeHash { get; set; }

        [SharedFriendlyName("Do Not Require Access Token Hash")]
        public bool DoNotRequireAccessTokenHash { get; set; }

        [SharedFriendlyName("Do Not Validate Discovery Endpoints")]
        public bool DoNotValidateDiscoveryEndpoints { get; set; }

        [SharedFriendlyName("Do Not Validate Issuer Name")]
        public bool DoNotValidateIssuerName { get; set; }

        [SharedFriendlyName("Username - Claim Mapping Key")]
        public string UserNameClaimsKey { get; set; }

        [SharedFriendlyName("Exclude Domain")]
        public bool ExcludeDomain { get; set; }

        public bool IsActive { get; set; }

        public bool AllowUserPasswordLogin { get; set; }

        [SharedFriendlyName("Extra Query Params")]
        public string? ExtraQueryParams { get; set; }

        [SharedFriendlyName("Clock Skew")]
        public int ClockSkew { get; set; }

        [SharedFriendlyName("Ephemeral Browser Session")]
        public bool EphemeralBrowserSession { get; set; }

        /// <summary>
        /// Leaves strings null, flags false and ClockSkew 0; AuthenticationFlow reads as
        /// AuthorizationCode because that member is 0.
        /// </summary>
        public SharedUltimateOpenIdConfiguration()
        {
        }
    }

    /// <summary>
    /// AuthorizationCode is 0 and Implicit is 1.
    /// </summary>
    public enum AuthenticationFlow
    {
        [SharedFriendlyName("Authorization Code Flow + PKCE")]
        AuthorizationCode,
        [SharedFriendlyName("Implicit Flow")]
        Implicit
    }

    #endregion //OpenIdConfiguration
}

namespace Elberix.Flow.Client.Portal2.Server.Communication.Failures
{
    /// <summary>
    /// Members are numbered from 0 in declaration order: ServerCrush is 0 and ConcurrentConflict is
    /// 46. An unset Reason reads as ServerCrush, and inserting a member anywhere but the end
    /// renumbers every member after it.
    /// </summary>
    public enum FlowServerFailureReason
    {
        ServerCrush,
        ServerUnavailable,
        InvalidUserNameOrPassword,
        AccessDenied,
        InactiveSitting,
        InvalidSitting,
        InvalidServerLicense,
        InvalidExternalCredentials,
        ConnectorError,
        ExecutionAlreadyPickedUp,
        ExecutionAlreadyFinished,
        NotReadyToJoin,
        NotCommittedVersionAlreadyExist,
        UnableToWorkWithOtherUserVersion,
        UnableToModifyCommittedVersion,
        UnableToWorkWithTakenVersion,
        EmptyVersionSource,
        UnableToFindVersionSource,
        InvalidStateForVersionSource,
        EmptyFlowPassword,
        UserNotActive,
        UnableToSaveDataModifiedBySomeoneElse,
        InvalidAuthenticatorToken,
        InvalidClientType,
        InvalidProcessIdSettings,
        InvalidProcessIdTemplate,
        DeviceNotYetApproved,
        DeviceBlocked,
        UnableToDeleteDefaultTheme,
        UnableToDeleteActiveTheme,
        UnableToChangeDefaultTheme,
        UnableToActivateTheme,
        ApplicationPackageAlreadyDeleted,
        ApplicationPackageFolderAlreadyDeleted,
        NoApplicationPackagesExist,
        NoApplicationPackageForFolderIdentifier,
        WorkflowDoesntExist,
        ApplicationPackageDoesNotExist,
        WrongApplicationPackageUnlockKey,
        NoFoldersExistInDatabase,
        UnpublishedWorkflows,
        ApplicationPackageFolderIsLocked,
        InvalidCommonSecret,
        AccountLockedOut,
        ConcurrentSessionLimitReached,
        AuthorizationFailed,
        ConcurrentConflict
    }

    #region Failure

    /// <summary>
    /// Arguments and DetailText are null unless set, IsUserError is false and Reason is ServerCrush
    /// by default.
    /// </summary>
    public class FlowServerFailure : FlowFailure
    {
        public List<string> Arguments { get; set; }
        public FlowServerFailureReason Reason { get; set; }
        public bool IsUserError { get; set; }
        public string DetailText { get; set; }
    }

    public abstract class FlowFailure
    {
        /// <summary>
        /// Being abstract with a protected constructor, FlowFailure is created only through a
        /// derived class such as FlowServerFailure.
        /// </summary>
        protected FlowFailure()
        {
        }
    }

    #endregion Failure
}

namespace Elberix.Flow.Client.Portal2.Server.Communication.WorkflowAdministration
{
    #region WorkflowDefinition Communication Contract

    /// <summary>
    /// Explicit values keep each member's number fixed even if the declaration order changes.
    /// </summary>
    public enum ServerObjectType
    {
        User = 0,
        Machine = 1,
        Fragment = 2
    }

    public class SharedFlowServerObjectMetaData
    {
        public SharedFlowServerObjectMetaData()
        {
            // Only ApplicationMetaData starts as an empty dictionary. PublicProperties stays null,
            // Type reads as User and PredefinedWorkflowInput reads as Empty until assigned.
            ApplicationMetaData = new();
        }

        public string Name { get; set; }
        public Guid FolderIdentifier { get; set; }
        public Dictionary<string, string> ApplicationMetaData { get; set; }
        public List<SharedPublicPropertyDescription> PublicProperties { get; set; }
        public bool Deleted { get; set; }
        public ServerObjectType Type { get; set; }
        public SharedPredefinedWorkflowInput PredefinedWorkflowInput { get; set; }
    }

    #endregion WorkflowDefinition Communication Contract
}

namespace Elberix.Flow.Client.Portal2.Server.Communication
{
    #region user session

    /// <summary>
    /// Work is 0, so an unset AccessLevel reads as Work.
    /// </summary>
    public enum SharedAccessLevel
    {
        Work,
        AdministerWorkflows,
        AdministerBasicData
    }

    public enum SharedPredefinedWorkflowInput
    {
        Empty,
        DataSourceWithPagingAndFiltering,
        DataSource,
        VisualPlanning
    }

    /// <summary>
    /// Has no constructor, so every list and dictionary is null and both keys are Guid.Empty until
    /// assigned.
    /// </summary>
    public class SharedSession
    {
        public Guid SessionKey { get; set; }
        public Guid SittingKey { get; set; }
        public string Login { get; set; }
        public string UserFullName { get; set; }

        public string Culture { get; set; }

        public string LanguageCode { get; set; }
        public Dictionary<Guid, List<Administration.SharedCustomProperty>> AllGlobalCustomProperties { get; set; }
        public Dictionary<Guid, List<Administration.SharedCustomUserProperty>> AllUserCustomProperties { get; set; }
        public List<Administration.SharedPublicUserInformation> PublicUserInformation { get; set; }
        public SharedUserOptions UserOptions { get; set; }
        public List<Administration.SharedSystemUser> SystemUsers { get; set; }
        public bool IsPublic { get; set; }
        public SharedAccessLevel AccessLevel { get; set; }
        public bool AdSynced { get; set; }
        public Dictionary<Guid, List<Administration.SharedRoleTree>> AllRoleTrees { get; set; }
        public List<string> AllUserRoles { get; set; }
        public List<Administration.SharedRoleTree> RoleTrees { get; set; }
        public List<string> Roles { get; set; }
        public List<Administration.SharedCustomProperty> CustomProperties { get; set; }
        public List<Administration.SharedCustomUserProperty> CustomUserProperties { get; set; }
    }

    public class SharedUserOptions
    {
        public string LanguageCode { get; set; }
    }
    #endregion user session
    
    #region Theme communication contract

    public class SharedTranslation
    {
        public SharedTranslation()
        {
        }

        /// <summary>
        /// The lang argument is stored in LanguageCode.
        /// </summary>
        public SharedTranslation(string lang, string value)
        {
            LanguageCode = lang;
            Value = value;
        }

        public string LanguageCode { get; set; }
        public string Value { get; set; }
    }

    #endregion Theme comm contract
    #region Client

    /// <summary>
    /// Android is 0 and the default of an unset field.
    /// </summary>
    public enum SharedClientType
    {
        Android,
        iOS,
        Web,
        CE,
        Portal,
        Machine,
        Designer,
        TestBench,
        UniversalWindows,
        FlowConnector,
        Windows
    }

    #endregion Client

    #region side menu

    public enum SharedValueType
    {
        Text,
        Number
    }

    #endregion side menu
}

namespace Elberix.Flow.Client.Portal2.Server.Communication.Portal
{
    #region inbox
    public class SharedPortalInboxItem
    {
        public string Id { get; set; }
        public string Title { get; set; }
    }
    #endregion inbox
}

namespace Elberix.Flow.Client.Portal2.Server.Communication.Portal
{
    public class SharedPortalInputVariableModel
    {
        public string Name { get; set; }
        public ElbeRix.Flow.Communication.DC.Portal.SharedPortalVariableType VariableType { get; set; }
        /// <summary>
        /// Variables nest through Children to describe records, tables and tuples; leaves may carry
        /// a null Children.
        /// </summary>
        public IEnumerable<SharedPortalInputVariableModel> Children { get; set; }
    }

    public class SharedPortalWorkflowRequest
    {
        public string Login { get; set; }

        public string Language { get; set; }

        public bool DataSourceWorkflows { get; set; }

        public bool DataSourceWithPagingAndFilteringWorkflow { get; set; }

        public bool MachineWorkflow { get; set; }

        public bool UserWorkflow { get; set; }

        public bool Menu { get; set; }
    }

    public class WorkflowTreeItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsMachineWorkflow { get; set; }
        /// <summary>
        /// Computed on every read with no setter, so it is always the opposite of
        /// IsMachineWorkflow. IsMachineWorkflow false gives true, and it cannot be set on its own.
        /// </summary>
        public bool IsUserWorkflow { get { return !this.IsMachineWorkflow; } }
        public bool IsPublished { get; set; }
        public bool IsDataSourceWorkflow { get; set; }
        public bool IsDataSourceWithPagingAndFilteringWorkflow { get; set; }
        public SharedWorkflowHeader WorkflowHeader { get; set; }
        public bool IsMenu { get; set; }
        /// <summary>
        /// Null by default; an item without Children must be treated as a leaf.
        /// </summary>
        public List<WorkflowTreeItem> Children { get; set; }
    }
}

namespace Elberix.Flow.Client.Portal2.Server.Communication.Portal
{
    #region PortalWorkflow

    public enum SharedPortalWorkflowTemplate
    {
        DataSource,
        Crud,
        DataSourceWithPagingAndFiltering
    }

    public class SharedPortalWorkflow
    {
        public string Name { get; set; }
        public string InputTableName { get; set; }
        public Guid SittingKey { get; set; }
        public WorkflowAdministration.ServerObjectType WorkflowType { get; set; }
        /// <summary>
        /// DataSource is 0 and the default when unset.
        /// </summary>
        public SharedPortalWorkflowTemplate WorkflowTemplate { get; set; }
        public IEnumerable<SharedPortalInputVariableModel> InputVariables { get; set; }
        public string OutputVariable { get; set; }
    }

    #endregion PortalWorkflow
}

namespace Elberix.Flow.Client.Portal2.Server.Communication.QuerySettings
{
    #region Query Settings
    public enum SharedQuerySearchEditorType
    {
        Boolean,
        DateTime,
        Number,
        String,
        DropDown,
        DatePicker,
        DateTimePicker,
        TextBox
    }

    /// <summary>
    /// And and Or are the portal's names for LogicAnd and LogicOr and send the same numbers.
    /// </summary>
    public enum SharedQuerySearchLogic
    {
        LogicAnd,
        LogicOr,
        And = LogicAnd,
        Or = LogicOr
    }

    public enum SharedQuerySearchOperator
    {
        Contains,
        DoesNotContain,
        EndsWith,
        StartsWith,
        Equals,
        NotEqual,
        GreaterThan,
        LessThan,
        GreaterThanOrEquals,
        LessThanOrEquals,
        IsNull,
        IsNotNull,
        IsEmpty,
        IsNotEmpty,
        NotNullOrEmpty,
        NotStartsWith,
        NotEndsWith,
        InSelector,
        NotInSelector,
        // The portal's names for members above; they send the same numbers.
        EqualTo = Equals,
        NotEqualTo = NotEqual,
        GreaterThanEqual = GreaterThanOrEquals,
        LessThanEqual = LessThanOrEquals,
        NotContains = DoesNotContain,
        /// <summary>
        /// A member added after this line would continue counting from 12 (IsNotNull plus 1) and
        /// take the same number as IsEmpty. ToString on a shared value may return either of its
        /// names, so compare values, not strings.
        /// </summary>
        NotNull = IsNotNull
    }

    public class SharedQuerySearchPredicateInner
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public SharedQuerySearchOperator Operator { get; set; }
        public SharedQuerySearchEditorType Editor { get; set; }
    }

    public class SharedQuerySearchPredicate
    {
        public SharedQuerySearchPredicate()
        {
            // Predicates starts as an empty list. An unset Operator reads as Contains, Editor as
            // Boolean and Logic as LogicAnd.
            Predicates = new();
        }

        public string Key { get; set; }
        public SharedQuerySearchOperator Operator { get; set; }
        public string Value { get; set; }
        public SharedQuerySearchEditorType Editor { get; set; }
        public SharedQuerySearchLogic Logic { get; set; }
        public List<SharedQuerySearchPredicateInner> Predicates { get; set; }
    }

    public enum SharedQuerySortOrder
    {
        /// <summary>
        /// None is 0, so an unset OrderBy reads as None.
        /// </summary>
        None,
        Ascending,
        Descending
    }

    public class SharedQuerySortPredicate
    {
        public string Code { get; set; }
        public SharedQuerySortOrder OrderBy { get; set; }
    }

    public class SharedQuerySettings
    {
        /// <summary>
        /// A const value is compiled into every assembly that uses it, so changing it needs those
        /// callers rebuilt.
        /// </summary>
        public const string QUERY_SETTINGS_NAME = "QuerySettings";
        /// <summary>
        /// PageSize and PageNumber are 0 unless set and are not range-checked here; Group, Search
        /// and Sort are null until assigned.
        /// </summary>
        public int PageSize { get; set; }
        public int PageNumber { get; set; }
        public SharedQuerySortPredicate Group { get; set; }
        public List<SharedQuerySearchPredicate> Search { get; set; }
        public List<SharedQuerySortPredicate> Sort { get; set; }
    }
    #endregion Query Settings
}

namespace Elberix.Flow.Client.Portal2.Server.Communication.Engine
{
    #region Table
    public class SharedTable
    {
        public SharedTable()
        {
            FieldNames = new();
            // Both lists start empty. Nothing here makes each row's length match FieldNames, so
            // readers must not assume the two line up.
            Rows = new();
        }

        public List<string> FieldNames { get; set; }

        /// <summary>
        /// Each row is a list of untyped values, one entry per cell.
        /// </summary>
        public List<List<object>> Rows { get; set; }
    }

    public class SharedTableVariable
    {
        public SharedTableVariable()
        {
            FieldNames = new();
        }

        public string Name { get; set; }

        public List<string> FieldNames { get; set; }
    }

    #endregion Table
}

namespace Elberix.Flow.Client.Portal2.Server.Communication.ComponentInstallation
{
    #region Sitting update portal 2

    public class SharedComponentInstallationUpdatePortal2Info
    {
        public string Portal2Endpoint { get; set; }
    }

    #endregion Sitting update portal 2
}


namespace Elberix.Flow.Client.Portal2.Server.Communication.Authentication
{
    #region external credential

    public class SharedExternalCredential
    {
        public string Domain { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IsFlowDomain { get; set; }
    }

    #endregion external credential
}

namespace Elberix.Flow.Client.Portal2.Server.Communication.DataOverWorkflow
{
    #region Datasource workflow configuration

    public class SharedDataSourceWorkflowConfig
    {
        /// <summary>
        /// A const, so its value is compiled into callers that reference it.
        /// </summary>
        public const string INPUT_VARIABLE_NAME = "Input";
        public Guid WorkflowIdentifier { get; set; }
        public string WorkflowName { get; set; }
        /// <summary>
        /// Holds only a variable name and field names, unlike the request's Input, which carries a
        /// full SharedTable with rows.
        /// </summary>
        public Engine.SharedTableVariable Input { get; set; }

        public QuerySettings.SharedQuerySettings QuerySettings { get; set; }

        public SharedDataSourceWorkflowOutput Output { get; set; }
    }

    public class SharedDataSourceWorkflowOutput
    {
        /// <summary>
        /// Null unless assigned.
        /// </summary>
        public List<string> TableVariableNames { get; set; }
    }
    #endregion

    #region datasource workflow

    public class SharedDataSourceWorkflowRequest
    {
        public Guid WorkflowIdentifier { get; set; }

        public string LanguageCode { get; set; }

        public bool RefreshWorkflowCache { get; set; }

        public bool UseIndividualCache { get; set; }

        public Engine.SharedTable Input { get; set; }

        public Dictionary<string, string> GlobalVariables { get; set; }

        public QuerySettings.SharedQuerySettings QuerySettings { get; set; }

        public string OutputVariableName { get; set; }

        public List<Authentication.SharedExternalCredential> ExternalCredentials { get; set; }

        public string AccessToken { get; set; }
    }

    public class SharedDataSourceWorkflowResponse
    {
        public Engine.SharedTable Output { get; set; }

        /// <summary>
        /// Set separately from Output; nothing here keeps it equal to Output.Rows.Count.
        /// </summary>
        public int TotalCount { get; set; }
    }

    #endregion datasource workflow
}
