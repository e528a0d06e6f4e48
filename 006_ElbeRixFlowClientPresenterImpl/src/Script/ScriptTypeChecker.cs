/*
 * Builds type checkers for script text and answers error and autocomplete queries with them.
 * TypeCheckerFactory picks the environment, either the job's current variables or nothing with a
 * workflow's target type. ScriptTypeChecker parses the text and type-checks it against that
 * environment, module set and expected type. Check and GetHints share the same parse-and-check
 * step through a proxy keyed by the text. Parse and type errors are then mapped into line and
 * column ranges, and autocomplete items into suggestion kinds.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Scripting;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;
using ElbeRix.Flow.Engine.Model;
using Engine.Scripting2;
using Engine.Scripting2.Typing;
using Engine.Scripting2.Parsing;
using Engine.Scripting2.Typing.Tooling;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Util;
using Tau = Engine.Scripting2.Typing.Tau;

namespace ElbeRix.Flow.Client.Presenter.Impl.Script
{
    public static class TypeCheckerFactory
    {
        public static async ValueTask<IScriptTypeChecker> CreateCurrentVariablesChecker(global::Client.Core.Execution.Job job)
        {
            var variables = job.GetCurrentState();

            // Choose drops names whose value is absent. Each remaining value's type is turned into
            // a symbol with an unknown origin.
            var valueTypes = await variables.KnownNames()
                .Choose(x => variables.Get(x).Select(v => (name: x, type: v)))
                .ToDictionaryAsync(x => x.name, async x => (await x.type.ToType()).ToSymbol(UnknownOrigin.Instance));

            // Modules come from the job's flow-script context for its application, and Tau.Any
            // places no constraint on the result type.
            return new ScriptTypeChecker(new DictionaryEnvironment<Symbol>(valueTypes, false),
                job.ExecutionContext.FlowScriptContext.GetTypeModules(job.ApplicationId), Tau.Any);
        }

        public static IScriptTypeChecker CreateStartingParamsChecker(IMaybe<Workflow> workflow)
        {
            // There are no variables and no modules here, so only the target type taken from the
            // workflow constrains the script.
            return new ScriptTypeChecker(EmptyEnvironment<Symbol>.Instance, EmptyEnvironment<IModule<Symbol>>.Instance,
                global::Client.Core.Script.FlowScriptHelper.GetTargetType(workflow));
        }
    }

    internal class ScriptTypeChecker(
        IEnvironment<Symbol> types,
        IEnvironment<IModule<Symbol>> modules,
        Tau expectedType)
        : IScriptTypeChecker
    {
        /// <summary>
        /// Keyed by the script text, with GetExpression as the producer, and shared by GetHints and
        /// Check.
        /// </summary>
        private readonly ReuseProxy<string, (FlowExpression expression, ExpressionTypeResult result)>
            _expressionProxy = new(false);

        public IReadOnlyCollection<ScriptSuggestion> GetHints(string script, int offset)
        {
            var (expression, result) = _expressionProxy.Get(script, GetExpression);
            // AutoComplete receives the parsed expression, its type result, the raw text and the
            // cursor offset, and each item is converted to a ScriptSuggestion.
            return AutoComplete.GetItems(expression, result, script, offset)
                .Select(ConvertToScript).ToList();
        }

        private (FlowExpression expression, ExpressionTypeResult result) GetExpression(string script)
        {
            var expression = ExpressionParser.Instance.ParseExpression(script);
            var typeResult = TypeChecker.Check(expression, types, modules, expectedType);
            return (expression, typeResult);
        }

        public bool IsValid(string script)
        {
            // Only errors invalidate a script. For example, text with one warning and no errors
            // returns true.
            return !Check(script).Any(x => x.Severity == Severity.Error);
        }

        public IReadOnlyCollection<ScriptErrorMessage> Check(string script)
        {
            var (expression, typeResult) = _expressionProxy.Get(script, GetExpression);

            // Parse errors are listed first, followed by type errors.
            return expression.ParseErrors.Select(x => ToScriptError(x, script))
                .Concat(typeResult.Errors.Select(x => ToScriptError(x, script))).ToList();
        }

        private static ScriptErrorMessage ToScriptError(ParseError error, string script)
        {
            // When the location cannot be mapped to a line and column, every position field is 0.
            // Parse errors are always reported as errors.
            if (!ExpressionParser.FindLineAndColumn(script, error.Message.Location)
                    .TryGetValue(out var position))
                return new ScriptErrorMessage(error.Message.Item, 0, 0, 0, 0, Severity.Error);

            // Item1 is the start and Item2 is the end. The constructor takes both columns first,
            // then both lines.
            return new ScriptErrorMessage(error.Message.Item, position.Item1.Column, position.Item2.Column,
                position.Item1.Line, position.Item2.Line, Severity.Error);
        }

        private static ScriptErrorMessage ToScriptError(Located<TypeError> error, string script)
        {
            if (!ExpressionParser.FindLineAndColumn(script, error.Location)
                    .TryGetValue(out var position))
                return new ScriptErrorMessage(error.Item.Message, 0, 0, 0, 0, Severity.Error);

            return new ScriptErrorMessage(error.Item.Message, position.Item1.Column, position.Item2.Column,
                position.Item1.Line, position.Item2.Line,
                error.Item.Level == ErrorLevel.Error ? Severity.Error : Severity.Warning);
        }

        private static ScriptSuggestion ConvertToScript(AutoCompleteItem suggestion)
        {
            return new ScriptSuggestion
            {
                Text = suggestion.Name,
                WillReplace = suggestion.Action == AutoCompleteAction.Replace,
                Type = GetSuggestionType(suggestion)
            };
        }

        private static SuggestionType GetSuggestionType(AutoCompleteItem item)
        {
            // The checks run in order and the first match wins: module, then type, then value,
            // then field. A value is classed as a function or a property by its type.
            if (item.IsModule())
                return SuggestionType.Namespace;

            if (item.IsType())
                return SuggestionType.TypeName;

            if (item.IsValue(out var type))
            {
                return type.IsFunction(out _) ? SuggestionType.Function : SuggestionType.Property;
            }

            if (item.IsField())
                return SuggestionType.Field;

            return SuggestionType.Unknown;
        }
    }
}
