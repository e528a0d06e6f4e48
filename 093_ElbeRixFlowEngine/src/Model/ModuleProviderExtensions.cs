/*
 * Turns a ModuleProvider into a compiled scripting module by copying its id, name, source and type
 * into a FlowScriptModule and passing that to the supplied compiler.
 */
using Client.Glossary;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Engine.Scripting;

// ReSharper disable once CheckNamespace
namespace ElbeRix.Flow.Engine.Model;

public static class ModuleProviderExtensions
{
    public static (ModuleId Id, ModuleMap<Value> Values, ModuleMap<global::Engine.Scripting2.Typing.Symbol> Types) ToScriptingModule(this ModuleProvider provider, string languageCode,
        RuntimeOptions runtimeOptions, IFlowScriptModuleCompiler moduleCompiler)
    {
        // The tuple of module id, runtime values and typing symbols comes straight from the
        // compiler, and the language code is passed last.
        return moduleCompiler.Compile(new FlowScriptModule(provider.Id, provider.Name, provider.Source, provider.Type), runtimeOptions, languageCode);
    } 
}
