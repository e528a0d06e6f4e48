/*
 * Two execution modes. Default is 0, so an enum that is never assigned reads as Default.
 */
namespace ElbeRix.Flow.Engine.Runtime;

public enum ExecutionMode
{
	Default,
	Diagnostic
}
