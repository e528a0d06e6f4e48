/*
 * Defines the attribute keys attached to execution telemetry. Every key is a dotted string that
 * starts with "flow.", and the keys are grouped into execution, library, user, resting-state and
 * step groups. Because the values are compile-time constants, any change to one changes the
 * attribute name under which the data is recorded.
 */
namespace ElbeRix.Flow.Engine.Logging;

public static class ExecutionTelemetryAttributes
{
	public const string ExecutionId = "flow.execution.id";
	public const string LibraryId = "flow.library.id";
	public const string LibraryVersion = "flow.library.version";
	public const string LibraryName = "flow.library.name";
	public const string LibraryPackageId = "flow.library.package.id";
	public const string UserLanguage = "flow.user.language";
	public const string SubtaskExecutionId = "flow.subtask_execution.id";
	public const string ParentExecutionId = "flow.parent_execution.id";
	/// <summary>
	/// Each From/To pair differs only in its ".from." or ".to." segment. For example, the key
	/// "flow.resting_state.from.type" is paired with "flow.resting_state.to.type".
	/// </summary>
	public const string RestingStateFromType = "flow.resting_state.from.type";
	public const string RestingStateToType = "flow.resting_state.to.type";
	public const string StepFromId = "flow.step.from.id";
	public const string StepFromType = "flow.step.from.type";
	public const string StepFromName = "flow.step.from.name";
	public const string StepToId = "flow.step.to.id";
	public const string StepToType = "flow.step.to.type";
	public const string StepToName = "flow.step.to.name";
	/// <summary>
	/// These three keys have neither a from nor a to segment, for example "flow.step.id". This sets
	/// them apart from the StepFrom* and StepTo* keys above.
	/// </summary>
	public const string StepId = "flow.step.id";
	public const string StepType = "flow.step.type";
	public const string StepName = "flow.step.name";
}
