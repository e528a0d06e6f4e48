// The older WCF-era files of 090 (namespace Elberix.Flow.Communication) declare only their interfaces and a
// few contracts; every other contract they name is 090's own (namespace ElbeRix.Flow.Communication).
global using ElbeRix.Flow.Communication;
global using ElbeRix.Flow.Communication.DC;
global using ElbeRix.Flow.Communication.DC.Administration;
global using ElbeRix.Flow.Communication.DC.Administration.Branding;
global using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
global using ElbeRix.Flow.Communication.DC.Authentication;
global using ElbeRix.Flow.Communication.DC.Environment;
global using ElbeRix.Flow.Communication.DC.ExtendedQuery;
global using ElbeRix.Flow.Communication.DC.MenuConfiguration;
global using ElbeRix.Flow.Communication.DC.Monitoring;
global using ElbeRix.Flow.Communication.DC.Portal.Models;
global using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
global using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
global using ElbeRix.Flow.Communication.Failures;

// the older contracts these files declare themselves are taken before 090's newer ones of the same name
global using AuthenticationFlow = Elberix.Flow.Communication.DC.Administration.AuthenticationFlow;
global using SharedLogo = Elberix.Flow.Communication.DC.Administration.Branding.SharedLogo;
global using SharedTheme = Elberix.Flow.Communication.DC.Administration.Branding.SharedTheme;
global using ClientType = Elberix.Flow.Communication.DC.Administration.ClientType;
global using SharedServerConfiguration = Elberix.Flow.Communication.DC.Administration.Configuration.SharedServerConfiguration;
global using SharedCustomPropertyScope = Elberix.Flow.Communication.DC.Administration.SharedCustomPropertyScope;
global using SharedCustomPropertyType = Elberix.Flow.Communication.DC.Administration.SharedCustomPropertyType;
global using SharedHelpRequestStatus = Elberix.Flow.Communication.DC.Administration.SharedHelpRequestStatus;
global using SharedUserProfile = Elberix.Flow.Communication.DC.Administration.SharedUserProfile;
global using SharedUserProfileWithRoles = Elberix.Flow.Communication.DC.Administration.SharedUserProfileWithRoles;
global using SharedApplicationPackagePortalState = Elberix.Flow.Communication.DC.ApplicationPackageConfiguration.SharedApplicationPackagePortalState;
global using SharedWebConfigurationVariables = Elberix.Flow.Communication.DC.Installer.SharedWebConfigurationVariables;
global using SharedPortalVariableType = Elberix.Flow.Communication.DC.Portal.SharedPortalVariableType;
global using SharedPortalWorkflowTemplate = Elberix.Flow.Communication.DC.Portal.SharedPortalWorkflowTemplate;
global using SharedQuerySearchEditorType = Elberix.Flow.Communication.DC.QuerySettings.SharedQuerySearchEditorType;
global using SharedQuerySearchLogic = Elberix.Flow.Communication.DC.QuerySettings.SharedQuerySearchLogic;
global using SharedQuerySearchOperator = Elberix.Flow.Communication.DC.QuerySettings.SharedQuerySearchOperator;
global using SharedQuerySortOrder = Elberix.Flow.Communication.DC.QuerySettings.SharedQuerySortOrder;
global using SharedAccessLevel = Elberix.Flow.Communication.DC.SharedAccessLevel;
global using SharedClientSize = Elberix.Flow.Communication.DC.SharedClientSize;
global using SharedClientType = Elberix.Flow.Communication.DC.SharedClientType;
global using SharedDeviceStatus = Elberix.Flow.Communication.DC.SharedDeviceStatus;
global using SharedExecutionStatus = Elberix.Flow.Communication.DC.SharedExecutionStatus;
global using SharedPredefinedWorkflowInput = Elberix.Flow.Communication.DC.SharedPredefinedWorkflowInput;
global using SharedSyncSource = Elberix.Flow.Communication.DC.SharedSyncSource;
global using SharedUserType = Elberix.Flow.Communication.DC.SharedUserType;
global using SharedValueType = Elberix.Flow.Communication.DC.SharedValueType;
global using SieveType = Elberix.Flow.Communication.DC.SieveType;
global using ServerObjectType = Elberix.Flow.Communication.DC.WorkflowAdministration.ServerObjectType;
global using ServerObjectVersionError = Elberix.Flow.Communication.DC.WorkflowAdministration.ServerObjectVersionError;
global using ServerObjectVersionState = Elberix.Flow.Communication.DC.WorkflowAdministration.ServerObjectVersionState;
global using FlowClientFailureReason = Elberix.Flow.Communication.Failures.FlowClientFailureReason;
global using FlowServerFailureReason = Elberix.Flow.Communication.Failures.FlowServerFailureReason;
global using IFlowServerGateway = ElbeRix.Flow.Communication.Interfaces.IFlowServerGateway;

namespace Elberix.Flow.Communication.DC.Authentication { }
namespace Elberix.Flow.Communication.DC.Environment { }
namespace Elberix.Flow.Communication.DC.ExtendedQuery { }
namespace Elberix.Flow.Communication.DC.MenuConfiguration { }
namespace Elberix.Flow.Communication.DC.Monitoring { }
namespace Elberix.Flow.Communication.DC.Portal.Models { }
namespace Elberix.Flow.Communication.DC.WorkflowSubscription { }
