/*
 * A subtask is identified only through its Guid Identity.
 */
namespace ElbeRix.Flow.Engine.Runtime;

public interface ISubTask
{
	Guid Identity { get; }
}
