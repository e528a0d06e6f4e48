/*
 * Turns each BreakPointType into a fixed English display label.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Execution;

public static class BreakPointTypeExtensions
{
	/// <summary>
	/// Labels are hard-coded, not translated; any value without an arm, including an integer cast
	/// to the enum, yields "Unknown step".
	/// </summary>
	public static string GetName(this BreakPointType type) => type switch
	{
		BreakPointType.MachineStep => "Machine step",
		BreakPointType.UserStep => "User step",
		BreakPointType.DecisionStep => "Decision step",
		BreakPointType.Assertion => "Assertion step",
		BreakPointType.Assignment => "Assignment step",
		BreakPointType.Checkpoint => "Checkpoint step",
		BreakPointType.Event => "Event step",
		BreakPointType.Script => "Script step",
		BreakPointType.Table => "Table step",
		BreakPointType.Split => "Split step",
		_ => "Unknown step",
	};
}
