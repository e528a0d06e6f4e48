/*
 * Provide maps a function name to a script callable that takes argument Values and a call context.
 */
using Engine.Scripting2.Runtime;

namespace ElbeRix.Flow.Engine.Scripting;

public interface IDeviceSessionInfoModuleProvider
{
	Func<IReadOnlyList<Value>, IFunctionCallContext, ValueTask<Value>> Provide(string name);
}
