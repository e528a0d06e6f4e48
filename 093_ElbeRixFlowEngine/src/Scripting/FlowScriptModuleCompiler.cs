/*
 * Turns a FlowScriptModule into a runtime module and a design-time symbol module, binds both under
 * the module's Name, and returns them with its Id. Source modules are parsed once, and that
 * program feeds both sides. Phrasebook modules are read from JSON, and only their runtime side is
 * fixed to one language. A module type with no case here throws.
 */
using Engine.Scripting2;
using Engine.Scripting2.I18N;
using Engine.Scripting2.Lib;
using Engine.Scripting2.Parsing;
using Engine.Scripting2.Runtime;
using Engine.Scripting2.Runtime.I18N;
using Engine.Scripting2.Typing;
using Client.Glossary;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework;
using System.Text.Json;

namespace ElbeRix.Flow.Engine.Scripting;

public sealed class FlowScriptModuleCompiler : IFlowScriptModuleCompiler
{
    public (ModuleId, ModuleMap<Value>, ModuleMap<Symbol>) Compile(FlowScriptModule module, RuntimeOptions options, string languageCode)
    {
        switch (module.Type)
        {
            case ModuleType.Source:
            {
                // The program is parsed once here and shared by the runtime parse and the
                // design-time closure below.
                FlowProgram program = ExpressionParser.Instance.ParseProgramLazy(module.Source);
                IModule<Value>  runtimeModule = FlowRuntimeModule.Parse(program, options, default);
                // FlowDesigntimeModule.Parse sits inside a factory closure given to LazyModule, so
                // it does not run during this call.
                IModule<Symbol> designTimeModule
                    = new LazyModule<Symbol>(() => FlowDesigntimeModule.Parse(module.Name, program));

                return (
                    module.Id,
                    new ModuleMap<Value>(module.Name, runtimeModule),
                    new ModuleMap<Symbol>(module.Name, designTimeModule));
            }

            case ModuleType.Phrasebook:
            {
                // The expected shape is phrase name to an inner map; for example
                // {"greet":{"en":"Hi"}} becomes one Phrase named greet, with Root empty and the
                // inner map as its Language.
                Dictionary<string, Dictionary<string, string>>? deserialized
                    = JsonSerializer.Deserialize(
                        module.Source,
                        ModuleProviderJsonContext.Default.DictionaryStringDictionaryStringString);

                // A JSON null deserializes to no dictionary, and the fallback gives an empty
                // phrasebook instead of a null one.
                Dictionary<string, Phrase> phrases = deserialized?.ToDictionary(
                    static kvp => kvp.Key,
                    static kvp => new Phrase(
                        Name: kvp.Key,
                        Root: string.Empty,
                        Language: kvp.Value
                    )
                ) ?? new Dictionary<string, Phrase>();

                Phrasebook phrasebook = new Phrasebook(phrases);

                // Only the runtime module is resolved for languageCode, while the design-time side
                // gets the whole phrasebook as its symbol module.
                IModule<Value>  runtimeModule     = phrasebook.ToRuntimeModule(languageCode);
                return (
                    module.Id,
                    new ModuleMap<Value>(module.Name, runtimeModule),
                    new ModuleMap<Symbol>(module.Name, phrasebook)
                );
            }
        }

        // Reached only for a module type that has no case above.
        throw new ProgrammerSanityException("The given module type is not yet supported");
    }
}
