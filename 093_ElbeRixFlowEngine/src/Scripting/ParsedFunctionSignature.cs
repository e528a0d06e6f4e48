/*
 * Extends a user function signature so its return type can be worked out without running the
 * function. The expression of the first return statement is evaluated in a scope where the
 * placeholder names $table, $record, $simple and $void are bound. The resulting variable is taken
 * as the return type definition, and a $void result is reported as null.
 */
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Scripting
{
    public class ParsedFunctionSignature : UserFunctionValueSignature
    {
        /// <summary>
        /// Placeholder names that may appear in a return expression; CreateScopeForReturnValue
        /// binds each one before evaluation.
        /// </summary>
        private const string SIMPLE_NAME = "$simple";
        private const string VOID_NAME = "$void";
        private const string TABLE_FUNCTION_NAME = "$table";
        private const string RECORD_FUNCTION_NAME = "$record";

        public ParsedFunctionSignature(ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.FunctionDeclarationNode node) : base(node) { }

        public async ValueTask<WorkflowVariable> GetReturnValueOrNull(IExpressionScope scope)
        {
            var returnScope = CreateScopeForReturnValue(scope);
            // Only the first ReturnStatementNode in the body is used, and First throws if the body
            // has none. The workflow-variable literal adapter lets the result be read back as a
            // variable.
            var val = (await Node.Body.OfType<ReturnStatementNode>().First().ReturnValue.Evaluate(returnScope, new WorkflowVariableLiteralAdapter())).AsVariable().Variable;
            // A variable named $void comes from the bound $void placeholder and means the function
            // declares no return value.
            if (val.Name == VOID_NAME)
                return null;
            return val;
        }

        /// <summary>
        /// Creates a scope in which the contents of a user function may be evaluated in order for the return type to be determined.
        /// </summary>
        private IExpressionScope CreateScopeForReturnValue(IExpressionScope outer)
        {
            var scope = new DictionaryExpressionScope(outer);
            // $table(T) and $record(T) call the standard "empty" and "default" functions, while
            // $simple and $void evaluate to simple variables carrying their own names.
            scope.AddVariable(TABLE_FUNCTION_NAME, Functions.GetStandardFunctionValue("empty"));
            scope.AddVariable(RECORD_FUNCTION_NAME, Functions.GetStandardFunctionValue("default"));
            scope.AddVariable(SIMPLE_NAME, new SimpleVariable(SIMPLE_NAME).ToIValue());
            scope.AddVariable(VOID_NAME, new SimpleVariable(VOID_NAME).ToIValue());
            return scope;
        }

        public IEnumerable<string> GenericArgumentNames { get { return Node.GenericArgumentNames; } }
    }
}
