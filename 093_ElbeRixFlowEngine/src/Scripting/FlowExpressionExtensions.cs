/*
 * Runs a FlowExpression through Evaluator.Eval, either with a ready EvaluationEnvironment or with
 * separate value and module environments, runtime options and a cancellation token. The truthiness
 * variants take the evaluated Value, coerce it with Coerce.ToBoolean and fall back to false when
 * that coercion gives no result.
 */
using Engine.Scripting2;
using Engine.Scripting2.Runtime;
using Engine.Scripting2.Typing;

#nullable enable

namespace ElbeRix.Flow.Engine.Scripting;

public static class FlowExpressionExtensions
{
    /// <summary>
    /// Returns the evaluator's ValueTask directly instead of awaiting it, so this overload adds no
    /// async state machine.
    /// </summary>
    public static ValueTask<Value> Evaluate(this FlowExpression expr, EvaluationEnvironment evaluationEnvironment) =>
        Evaluator.Eval(expr, evaluationEnvironment);

    public static async ValueTask<Value> Evaluate(this FlowExpression                expr,
                                                  IEnvironment<Value>                values,
                                                  IEnvironment<IModule<Value>>       modules,
                                                  RuntimeOptions                     runtimeOptions,
                                                  CancellationToken                  cancellationToken)
    {
        // Arguments are forwarded by name, and the caller's token becomes the evaluator's ct
        // parameter.
        return await Evaluator.Eval(
                   expr: expr,
                   values: values,
                   modules: modules,
                   runtimeOptions: runtimeOptions,
                   ct: cancellationToken
               );
    }

    /// evaluate an expression and return truthiness
    public static async ValueTask<bool> EvaluateTruthiness(this FlowExpression                expr,
                                                           IEnvironment<Value>                values,
                                                           IEnvironment<IModule<Value>>       modules,
                                                           RuntimeOptions                     runtimeOptions,
                                                           CancellationToken                  cancellationToken)
    {
        // Otherwise(false) resolves the coercion result, so a value with no boolean reading counts
        // as false; exceptions from Eval itself still reach the caller.
        return Coerce.ToBoolean(
            await Evaluator.Eval(
                expr: expr,
                values: values,
                modules: modules,
                runtimeOptions: runtimeOptions,
                ct: cancellationToken
            )
        ).Otherwise(false);
    }

    /// evaluate an expression and return truthiness
    public static async ValueTask<bool> EvaluateTruthiness(this FlowExpression      expr,
                                                           EvaluationEnvironment       evaluationEnvironment)
    {
        // Same coercion as the overload above, but the whole environment bundle is forwarded as
        // one argument.
        return Coerce.ToBoolean(
            await Evaluator.Eval(
                expr: expr,
                evaluationEnvironment: evaluationEnvironment
            )
        ).Otherwise(false);
    }
}
