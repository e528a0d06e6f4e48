/*
 * Holds compiled FlowScript modules for each app and exposes them as runtime and type
 * environments. AddModules takes tuples in the same shape that IFlowScriptModuleCompiler.Compile
 * returns, pairing each ModuleId with its Value map and its Symbol map. ContainsModule checks
 * either by module or by app.
 */
using Client.Glossary;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;
using Engine.Scripting2.Runtime.Lib.Logging;
using Engine.Scripting2.Typing;

namespace ElbeRix.Flow.Engine.Scripting;

public interface IFlowScriptContext
{
	void AddModules(AppId appId, IEnumerable<ModuleId> associatedModules, IEnumerable<(ModuleId ModuleId, ModuleMap<Value> Module, ModuleMap<Symbol> TypeModule)> modules);
	bool ContainsModule(ModuleId moduleId);
	bool ContainsModule(AppId appId);

	IEnvironment<IModule<Value>> GetRuntimeModules(AppId appId);
	IEnvironment<IModule<Symbol>> GetTypeModules(AppId appId);

	RuntimeOptions BaseRuntimeOptions { get; }
	/// <summary>
	/// The optional ITraceLogger has the type that IAppLogger.GetTraceLogger returns.
	/// </summary>
	RuntimeOptions GetScriptRuntimeOptions(ITraceLogger? logger = null);
}
