/*
 * Evaluates an expression string against the job's current state and the runtime modules of the
 * current step's workflow main app, returning text. It also builds a type checker over the job's
 * current variables.
 */
using Client.Core.Execution;
using Engine.Scripting2;
using Engine.Scripting2.Parsing;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Execution.Scripting;
using ElbeRix.Flow.Client.Presenter.Impl.Script;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;
public class FlowScriptEvaluatorBridge(Job job) : IFlowScriptEvaluatorQuerist
{
    public async ValueTask<string> EvaluateScript(string input)
    {
        // Parsing sits outside the try, so a parse exception reaches the caller rather than being
        // returned as a message.
        var flowExpression = ExpressionParser.Instance.ParseExpression(input);

        try
        {
            var value = await Evaluator.Eval(
                flowExpression,
                job.GetCurrentState(),
                job.ExecutionContext.FlowScriptContext.GetRuntimeModules(job.CurrentStepInstance.Step.Workflow.MainAppId),
                job.ExecutionContext.FlowScriptContext.BaseRuntimeOptions,
                CancellationToken.None);

            // The order matters: null gives empty text, text-coercible values return directly, and
            // others are printed, with empty text if printing fails.
            if (value.IsNull())
                return string.Empty;

            if (Coerce.AsText(value, out var text))
                return text;

            var result = await value.ToPrintedExpression(36);

            return result.Otherwise(string.Empty);
        }
        catch (Exception e)
        {
            // Evaluation failures return their message text instead of throwing.
            return e.Message;
        }
    }

    public async ValueTask<IScriptTypeChecker> GetScriptTypeChecker() => await TypeCheckerFactory.CreateCurrentVariablesChecker(job);
}
