/*
 * Ten step kinds with explicit values 0 to 9, so reordering the members keeps their numbers.
 */
namespace ElbeRix.Flow.Engine.Runtime.State;

public enum StepType
{
	MachineStep = 0,
	UserStep = 1,
	DecisionStep = 2,
	Assertion = 3,
	Assignment = 4,
	Checkpoint = 5,
	Event = 6,
	Script = 7,
	Table = 8,
	Split = 9
}
