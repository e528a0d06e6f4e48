/*
 * Runs one step as a data source and returns the trinkets it produces, or the failure that stopped
 * it. Output builds the step's instance together with its data flows and advances it once, with no
 * neighbors and no prior instances. It then layers any new trinkets over the data-flow results.
 * Merge runs many nodes through the context's DataNodeExecutor and folds their results into one
 * space.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public class DataNode
    {
        #region Construction

        public DataNode(SingleConnectionStep step)
        {
            Step = step;
        }
        
        #endregion
        
        #region Properties

        public SingleConnectionStep Step { get; }

        #endregion

        #region Operations

        public async Task<ResultOrFailure<ITrinketSpace, WorkflowFailure>> Output(
            ITrinketSpace input,
            IExecutionContext context,
            CreationType creationType,
            IWalkLogger logger
        )
        {
            // Item1 holds the instance or the failure of creating it. Item2 holds the trinkets
            // from the step's data flows; they are chained onto the input for Next and kept for
            // the returned space.
            var instanceResult = await Step.CreateInstanceWithDataFlows(input, context, creationType, null);
            var instanceOrError = instanceResult.Item1;
            var data = instanceResult.Item2;

            var log = WalkLogHandler.Create(logger);
            WorkflowTransitionOrFailure transitionResult;
            if (instanceOrError.IsResult(out WorkflowFailure failure, out WorkflowStepInstance instance))
            {
                transitionResult = await instance.Next(
                    data.Chain(input),
                    context,
                    new NoNeighborHood(),
                    Enumerable.Empty<WorkflowStepInstance>(),
                    creationType,
                    new TimeMeasurement(null)
                );
            }
            else
            {
                // A creation failure skips Next and goes through the same logging and return path
                // as a transition failure.
                transitionResult = new WorkflowTransitionOrFailure(failure);
            }
            log.Log(
                () => transitionResult.IsSuccess
                    ? $"Executed data node: {Step.DesignerLabel?.Replace(System.Environment.NewLine, " ")}"
                    : $"Failed execution of data node: {Step.DesignerLabel?.Replace(System.Environment.NewLine, " ")}"
            );

            if (transitionResult.IsResult(out failure, out WorkflowTransition transition))
            {
                // New trinkets, when present, are chained onto the data-flow trinkets; otherwise
                // the data-flow trinkets are returned alone, so the input is not part of the
                // result.
                return new ResultOrFailure<ITrinketSpace, WorkflowFailure>(
                    transition.NewTrinkets != null
                        ? TrinketDictionary.FromReadOnlyDictionary(transition.NewTrinkets).Chain(data)
                        : data);
            }
            return new ResultOrFailure<ITrinketSpace, WorkflowFailure>(failure);
        }
        
        private static ResultOrFailure<ITrinketSpace, WorkflowFailure> ZeroResult { get; } =
            new ResultOrFailure<ITrinketSpace, WorkflowFailure>(EmptyTrinketSpace.Instance);

        /// <summary>
        /// Chains left onto right when both succeed; otherwise returns left if it failed, else
        /// right, so Aggregate keeps the first failure it reaches. For example, ok, failure X,
        /// failure Y gives X.
        /// </summary>
        private static ResultOrFailure<ITrinketSpace, WorkflowFailure> Combine(
            ResultOrFailure<ITrinketSpace, WorkflowFailure> left,
            ResultOrFailure<ITrinketSpace, WorkflowFailure> right)
        {
            if (left.IsSuccess && right.IsSuccess)
            {
                return new ResultOrFailure<ITrinketSpace, WorkflowFailure>(left.Result.Chain(right.Result));
            }
            return left.IsFailure ? left : right;
        }

        public static async Task<ResultOrFailure<ITrinketSpace, WorkflowFailure>> Merge(
            IReadOnlyCollection<DataNode> nodes,
            ITrinketSpace input,
            IExecutionContext context,
            CreationType creationType,
            IWalkLogger logger
        )
        {
            // With no nodes the executor is not called, and the shared empty result is returned.
            if (nodes.Count == 0)
            {
                return ZeroResult;
            }
            return (await context.DataNodeExecutor.Run(nodes, input, context, creationType, logger))
                .Aggregate(ZeroResult, Combine);
        }

        #endregion
    }
}
