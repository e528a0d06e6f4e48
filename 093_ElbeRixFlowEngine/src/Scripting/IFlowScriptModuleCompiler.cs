/*
 * Compiles a FlowScriptModule with the given runtime options and language code into its id plus
 * its runtime and type maps.
 */
using Client.Glossary;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;
using Engine.Scripting2.Typing;

namespace ElbeRix.Flow.Engine.Scripting;

public interface IFlowScriptModuleCompiler
{
	(ModuleId, ModuleMap<Value>, ModuleMap<Symbol>) Compile(FlowScriptModule module, RuntimeOptions options, string languageCode);
}
