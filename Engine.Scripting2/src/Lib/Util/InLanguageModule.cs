using Engine.Scripting2.Parsing;
using Engine.Scripting2.Runtime;
using Engine.Scripting2.Typing;

namespace Engine.Scripting2.Lib.Util;

/// <summary>
/// A library module written in the script language. Its source gets host functions through
/// <c>provide&lt;T&gt;('key')</c>, which the runtime module looks up by key. The source is
/// parsed once, when first needed.
/// </summary>
public abstract class InLanguageModule(ModuleContext context)
{
    private FlowProgram _program;
    private IModule<Symbol> _module;

    protected abstract string Name { get; }

    protected abstract string Source { get; }

    private FlowProgram Program => _program ??= ExpressionParser.Instance.ParseProgramLazy(Source);

    /// <summary>
    /// The module's symbols, for checking scripts that use it.
    /// </summary>
    public IModule<Symbol> Module => _module ??= FlowDesigntimeModule.Parse(Name, Program, context.Universe);

    /// <summary>
    /// The module to run scripts with; provide gives the host function for each key.
    /// </summary>
    public IModule<Value> ToRuntimeModule(Func<string, Func<IReadOnlyList<Value>, IFunctionCallContext, ValueTask<Value>>> provide)
        => FlowRuntimeModule.Parse(Program, RuntimeOptions.Default, provide, context.Universe, CancellationToken.None);
}
