/*
 * Plain holder classes that are filled while step JSON is read: each one carries the values of one
 * kind of step plus a Parent reference to the container of the more general part of the same step,
 * as WorkflowEntryPointAbstractConverter below does when it wraps a SingleConnectionStepContainer.
 * Most holders point to a SingleConnectionStepContainer, whose own Parent is a
 * WorkflowStepContainer, so one step is described by a chain of three objects. The decision, end,
 * split and user step holders link straight to a WorkflowStepContainer, UserEntryPointContainer
 * links to a WorkflowEntryPointContainer, and UserStepConnectionContainer has no parent.
 * Constructors only assign the arguments they get: nothing is checked or defaulted, and lists,
 * arrays and collections are kept by reference, so nulls and later changes by the caller show
 * through. From outside every property is read-only, except SingleConnectionStepContainer.Parent,
 * whose setter is internal.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Triggers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Rule;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.TypeConverters.Containers
{
    /// <summary>
    /// Holds a localized message and a RuleSet condition together with the single-connection part
    /// of the step. A null condition or message is stored as null.
    /// </summary>
    public class AssertionStepContainer
    {
        public AssertionStepContainer(LocalizedTemplateString message, RuleSet condition, SingleConnectionStepContainer parent)
        {
            this.Message = message;
            this.Condition = condition;
            this.Parent = parent;
        }

        public LocalizedTemplateString Message { get; private set; }
        public RuleSet Condition { get; private set; }
        public SingleConnectionStepContainer Parent { get; private set; }
    }

    /// <summary>
    /// Keeps the assignment sequence exactly as passed. If a caller passes a deferred LINQ query,
    /// that query runs again on every enumeration of Assignments.
    /// </summary>
    public class AssignmentStepContainer
    {
        public AssignmentStepContainer(IEnumerable<Assignment> assignments, SingleConnectionStepContainer parent)
        {
            this.Assignments = assignments;
            this.Parent = parent;
        }

        public IEnumerable<Assignment> Assignments { get; private set; }
        public SingleConnectionStepContainer Parent { get; private set; }
    }

    /// <summary>
    /// Holds two localized templates, a title and a text, plus the single-connection part.
    /// </summary>
    public class CheckpointStepContainer
    {
        public CheckpointStepContainer(LocalizedTemplateString title, LocalizedTemplateString text, SingleConnectionStepContainer parent)
        {
            this.Title = title;
            this.Text = text;
            this.Parent = parent;
        }

        public LocalizedTemplateString Title { get; private set; }
        public LocalizedTemplateString Text { get; private set; }
        public SingleConnectionStepContainer Parent { get; private set; }
    }

    /// <summary>
    /// Unlike most holders here, it links directly to WorkflowStepContainer and carries several
    /// outgoing connections: a list of string pairs plus one fallback connection string. The list
    /// is kept by reference, so any later change the caller makes to it shows in Connections.
    /// </summary>
    public class DecisionStepContainer
    {
        public DecisionStepContainer(List<KeyValuePair<string,string>> connections, string fallbackConnection, WorkflowStepContainer parent)
        {
            this.Connections = connections;
            this.FallbackConnection = fallbackConnection;
            this.Parent = parent;
        }
        
        public WorkflowStepContainer Parent { get; private set; }
        
        public List<KeyValuePair<string,string>> Connections { get; private set; }
        public string FallbackConnection { get; private set; }
    }

    /// <summary>
    /// Holds the names of the variables to return, a variable mapping collection and two GUIDs for
    /// a linked workflow and its version. The GUIDs are value types and can never be null, but the
    /// array and the mapping collection can be.
    /// </summary>
    public class EndStepContainer
    {
        public EndStepContainer(string[] returnVariableNames,
                                VariableMappingCollection linkedVariableMappings,
                                Guid linkedWorkflowVersionIdentifier,
                                Guid linkedWorkflowIdentifier,
                                WorkflowStepContainer parent)
        {
            this.ReturnVariableNames = returnVariableNames;
            this.LinkedVariableMappings = linkedVariableMappings;
            this.LinkedWorkflowVersionIdentifier = linkedWorkflowVersionIdentifier;
            this.LinkedWorkflowIdentifier = linkedWorkflowIdentifier;
            this.Parent = parent;
        }

        public string[] ReturnVariableNames { get; private set; }
        public VariableMappingCollection LinkedVariableMappings { get; private set; }
        public Guid LinkedWorkflowVersionIdentifier { get; private set; }
        public Guid LinkedWorkflowIdentifier { get; private set; }
        public WorkflowStepContainer Parent { get; private set; }
    }

    /// <summary>
    /// Both properties are get-only, so only this constructor can assign them.
    /// </summary>
    public class EventStepContainer
    {
        public EventStepContainer(EventTriggerConfiguration configuration, SingleConnectionStepContainer parent)
        {
            this.Configuration = configuration;
            this.Parent = parent;
        }

        public EventTriggerConfiguration Configuration { get; }
        public SingleConnectionStepContainer Parent { get; }
    }

    /// <summary>
    /// Holds role names, a push-notification flag with its localized text, a task name and two
    /// override expression strings. The flag and the notification text are stored separately, so
    /// either can be set without the other.
    /// </summary>
    public class HandoverStepContainer
    {
        public HandoverStepContainer(List<string> roles,
                                    bool sendGroupPushNotifications,
                                    LocalizedTemplateString groupPushNotification,
                                    LocalizedTemplateString taskName,
                                    string userOverrideExpression,
                                    string roleOverrideExpression,
                                    SingleConnectionStepContainer parent)
        {
            this.Roles = roles;
            this.SendGroupPushNotifications = sendGroupPushNotifications;
            this.GroupPushNotification = groupPushNotification;
            this.TaskName = taskName;
            this.UserOverrideExpression = userOverrideExpression;
            this.RoleOverrideExpression = roleOverrideExpression;
            this.Parent = parent;
        }

        public List<string> Roles { get; private set; }
        public bool SendGroupPushNotifications { get; private set; }
        public LocalizedTemplateString GroupPushNotification { get; private set; }
        public LocalizedTemplateString TaskName { get; private set; }
        public string UserOverrideExpression { get; private set; }
        public string RoleOverrideExpression { get; private set; }
        public SingleConnectionStepContainer Parent { get; private set; }
    }

    /// <summary>
    /// Carries no data of its own. It only ties the step to its single-connection part.
    /// </summary>
    public class JoinStepContainer
    {
        public JoinStepContainer(SingleConnectionStepContainer parent)
        {
            this.Parent = parent;
        }

        public SingleConnectionStepContainer Parent { get; private set; }
    }

    /// <summary>
    /// Holds a name and an array of VariableUsage entries. The array is kept by reference, not
    /// copied.
    /// </summary>
    public class LogPointStepContainer
    {
        public LogPointStepContainer(string name, VariableUsage[] variables, SingleConnectionStepContainer parent)
        {
            this.Name = name;
            this.Variables = variables;
            this.Parent = parent;
        }

        public string Name { get; private set; }
        public VariableUsage[] Variables { get; private set; }
        public SingleConnectionStepContainer Parent { get; private set; }
    }

    /// <summary>
    /// Holds connector task details, an offline script, a target variable name, a reversibility
    /// flag and parameter templates. The strings are stored as given, so null and empty values are
    /// not told apart here.
    /// </summary>
    public class MachineStepContainer
    {
        public MachineStepContainer(LocalizedTemplateString clientMessage,
                                    string connectorTaskId,
                                    string connectorName,
                                    string offlineScript,
                                    string targetVariableName,
                                    bool isReversible,
                                    IEnumerable<TaskParameterTemplate> parameterTemplates,
                                    SingleConnectionStepContainer parent)
        {
            this.ClientMessage = clientMessage;
            this.ConnectorTaskId = connectorTaskId;
            this.ConnectorName = connectorName;
            this.OfflineScript = offlineScript;
            this.TargetVariableName = targetVariableName;
            this.IsReversible = isReversible;
            this.ParameterTemplates = parameterTemplates;
            this.Parent = parent;
        }

        public LocalizedTemplateString ClientMessage { get; private set; }
        public string ConnectorTaskId { get; private set; }
        public string ConnectorName { get; private set; }
        public string OfflineScript { get; private set; }
        public string TargetVariableName { get; private set; }
        public bool IsReversible { get; private set; }
        public IEnumerable<TaskParameterTemplate> ParameterTemplates { get; private set; }
        public SingleConnectionStepContainer Parent { get; private set; }
    }

    /// <summary>
    /// Like JoinStepContainer, it has no data beyond its link to the single-connection part.
    /// </summary>
    public class PickupStepContainer
    {
        public PickupStepContainer(SingleConnectionStepContainer parent)
        {
            this.Parent = parent;
        }

        public SingleConnectionStepContainer Parent { get; private set; }
    }

    /// <summary>
    /// Holds interaction item templates, an icon string name and a background color index. The
    /// index is a plain int with no range check, so any value, negative ones included, passes
    /// through.
    /// </summary>
    public class PinnedStepStepContainer
    {
        public PinnedStepStepContainer(IEnumerable<InteractionItemTemplate> interactionItemTemplates,
                                       string iconStringName,
                                       int backgroundColorIndex,
                                       SingleConnectionStepContainer parent)
        {
            this.InteractionItemTemplates = interactionItemTemplates;
            this.IconStringName = iconStringName;
            this.BackgroundColorIndex = backgroundColorIndex;
            this.Parent = parent;
        }

        public IEnumerable<InteractionItemTemplate> InteractionItemTemplates { get; private set; }

        public string IconStringName { get; private set; }

        public int BackgroundColorIndex { get; private set; }
        public SingleConnectionStepContainer Parent { get; private set; }
    }

    /// <summary>
    /// Holds the output record name and the names of the variables to return, next to the
    /// single-connection part.
    /// </summary>
    public class PopStepContainer
    {
        public PopStepContainer(string outputRecordName, string[] returnVariableNames, SingleConnectionStepContainer parent)
        {
            this.OutputRecordName = outputRecordName;
            this.ReturnVariableNames = returnVariableNames;
            this.Parent = parent;
        }

        public string OutputRecordName { get; private set; }
        public string[] ReturnVariableNames { get; private set; }
        public SingleConnectionStepContainer Parent { get; private set; }
    }

    /// <summary>
    /// Holds the variable mappings for a start, plus the single-connection part.
    /// </summary>
    public class PushStepContainer
    {
        public PushStepContainer(VariableMappingCollection startVariableMappings, SingleConnectionStepContainer parent)
        {
            this.StartVariableMappings = startVariableMappings;
            this.Parent = parent;
        }

        public SingleConnectionStepContainer Parent { get; private set; }
        public VariableMappingCollection StartVariableMappings { get; private set; }
    }

    /// <summary>
    /// Keeps the script text, the target variable name and a FlowScriptVersion value. All three are
    /// set only by the constructor.
    /// </summary>
    public class ScriptStepContainer
    {
        public ScriptStepContainer(string script, string targetVariableName, FlowScriptVersion flowScriptVersion, SingleConnectionStepContainer parent)
        {
            this.Script = script;
            this.TargetVariableName = targetVariableName;
            this.FlowScriptVersion = flowScriptVersion;
            this.Parent = parent;
        }

        public FlowScriptVersion FlowScriptVersion { get; private set; }
        public string Script { get; private set; }
        public string TargetVariableName { get; private set; }
        public SingleConnectionStepContainer Parent { get; private set; }
    }

    /// <summary>
    /// The middle link in most step chains: it holds the identity of its single connection target
    /// as a string and points up to the WorkflowStepContainer.
    /// </summary>
    public class SingleConnectionStepContainer
    {
        public SingleConnectionStepContainer(string connectionTargetIdentity, WorkflowStepContainer parent)
        {
            this.ConnectionTargetIdentity = connectionTargetIdentity;
            this.Parent = parent;
        }

        public string ConnectionTargetIdentity { get; private set; }
        /// <summary>
        /// This is the only Parent in this file with an internal setter, so code in the same
        /// assembly can replace it after construction.
        /// </summary>
        public WorkflowStepContainer Parent { get; internal set; }
    }

    /// <summary>
    /// Holds the connections to spawn as GUIDs and one continuation connection as a string. The two
    /// kinds of connection use different types.
    /// </summary>
    public class SplitStepContainer
    {
        public SplitStepContainer(Guid[] spawnConnections, string continuationConnection, WorkflowStepContainer parent)
        {
            this.SpawnConnections = spawnConnections;
            this.ContinuationConnection = continuationConnection;
            this.Parent = parent;
        }

        public Guid[] SpawnConnections { get; private set; }
        public string ContinuationConnection { get; private set; }
        public WorkflowStepContainer Parent { get; private set; }
    }

    /// <summary>
    /// Holds a TableTrinket and a variable name, plus the single-connection part.
    /// </summary>
    public class TableStepContainer
    {
        public TableStepContainer(TableTrinket tableTrinket, string variableName, SingleConnectionStepContainer parent)
        {
            this.TableTrinket = tableTrinket;
            this.VariableName = variableName;
            this.Parent = parent;
        }

        public TableTrinket TableTrinket { get; private set; }
        public string VariableName { get; private set; }
        public SingleConnectionStepContainer Parent { get; private set; }
    }

    /// <summary>
    /// The only holder here whose parent is a WorkflowEntryPointContainer. It holds role names, a
    /// parameterless-start flag and a collection of start parameters.
    /// </summary>
    public class UserEntryPointContainer
    {
        public UserEntryPointContainer(List<string> roles, bool allowParameterlessStart, WorkflowVariableCollection startParameters, WorkflowEntryPointContainer parent)
        {
            this.Roles = roles;
            this.AllowParameterlessStart = allowParameterlessStart;
            this.StartParameters = startParameters;
            this.Parent = parent;
        }

        public List<string> Roles { get; private set; }
        public bool AllowParameterlessStart { get; private set; }
        public WorkflowVariableCollection StartParameters { get; private set; }
        public WorkflowEntryPointContainer Parent { get; private set; }
    }

    /// <summary>
    /// Describes one outgoing connection of a user step: a condition template, a target GUID, a
    /// localized label and two flags. It has no Parent; UserStepContainer holds a sequence of
    /// these.
    /// </summary>
    public class UserStepConnectionContainer
    {
        public UserStepConnectionContainer(TemplateString condition, Guid targetId, LocalizedTemplateString text, bool isDefault, bool isAlwaysEnabled)
        {
            this.Condition = condition;
            this.TargetId = targetId;
            this.Text = text;
            this.IsDefault = isDefault;
            this.IsAlwaysEnabled = isAlwaysEnabled;
        }

        public TemplateString Condition { get; private set; }
        public Guid TargetId { get; private set; }
        public LocalizedTemplateString Text { get; private set; }
        public bool IsDefault { get; private set; }
        public bool IsAlwaysEnabled { get; private set; }
    }

    /// <summary>
    /// Holds everything for a user step and links directly to WorkflowStepContainer.
    /// AutoForwardDelay and AutoForwardTemplate are stored even when AllowAutoForward is false.
    /// </summary>
    public class UserStepContainer
    {
        public UserStepContainer(UserStepSouvenirTemplate souvenirTemplate,
                                 IEnumerable<InteractionItemTemplate> interactionItemTemplates,
                                 IEnumerable<UserStepConnectionContainer> connectionContainers,
                                 bool allowReloading,
                                 bool allowAutoForward,
                                 int autoForwardDelay,
                                 TemplateString autoForwardTemplate,
                                 bool preventGoingBack,
                                 WorkflowStepContainer parent)
        {
            this.SouvenirTemplate = souvenirTemplate;
            this.InteractionItemTemplates = interactionItemTemplates;
            this.ConnectionContainers = connectionContainers;
            this.AllowReloading = allowReloading;
            this.AllowAutoForward = allowAutoForward;
            this.AutoForwardDelay = autoForwardDelay;
            this.AutoForwardTemplate = autoForwardTemplate;
            this.PreventGoingBack = preventGoingBack;
            this.Parent = parent;
        }

        public UserStepSouvenirTemplate SouvenirTemplate { get; private set; }
        public IEnumerable<InteractionItemTemplate> InteractionItemTemplates { get; private set; }
        public IEnumerable<UserStepConnectionContainer> ConnectionContainers { get; private set; }
        public WorkflowStepContainer Parent { get; private set; }
        public bool AllowReloading { get; private set; }
        /// <summary>
        /// The properties from here on are get-only, while the earlier ones have private setters.
        /// Either way, only the constructor assigns them.
        /// </summary>
        public bool AllowAutoForward { get; }
        public int AutoForwardDelay { get; }
        public TemplateString AutoForwardTemplate { get; }
        public bool PreventGoingBack { get; }
    }
}
