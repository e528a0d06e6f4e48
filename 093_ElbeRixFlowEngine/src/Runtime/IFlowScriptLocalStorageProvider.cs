/*
 * Creates ILocalStorage instances for FlowScript and offers an asynchronous Clear.
 */
using Engine.Scripting2.Runtime.Lib.LocalStorage;

namespace ElbeRix.Flow.Engine.Runtime;

public interface IFlowScriptLocalStorageProvider
{
	ILocalStorage CreateFlowScriptLocalStorage();
	ValueTask Clear();
}
