/*
 * Expands a repeater element into one resolved child per source item, either all at once under an
 * item cap or in resumable slices. Both paths evaluate the repeater's source expression and then
 * run each item through InflateItem. InflateItem binds the item in the environment, applies the
 * item transform, clones the item template with index-suffixed ids and hands the clone to the
 * injected evaluation callback. The slice path keeps its progress in a
 * RepeaterMaterializationState, so each slice resumes where the previous one stopped. Items whose
 * transform yields no value, or whose template cannot be copied, are left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Client.Core.Execution;
using Client.Glossary;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Materialization
{
    /// <summary>
    /// Each cloned template is resolved by the callback passed in, so this class only handles
    /// sequencing, environment binding and id suffixing.
    /// </summary>
    internal sealed class RepeaterMaterializer(RepeaterMaterializer.EvaluateInflatedChild evaluateInflatedChild)
    {
        private readonly EvaluateInflatedChild _evaluateInflatedChild = evaluateInflatedChild;

        public async ValueTask<ResolvedTree.ResolvedElement> MaterializeAsync(
            NavAppRepeaterElement repeater,
            Dictionary<NavAppElementId, ResolvedTree.ElementConfig> results,
            IEnvironment<Value> environment,
            MaterializationBudget budget)
        {
            var items = await Expression.ExpressionEvaluator.EvaluateSourceSequence(repeater.SourceExpression, environment);
            // The cap counts source positions, not produced children: with 50 items and MaxItems
            // 20, items 0 to 19 are tried, and any that inflate to null leave fewer than 20
            // children.
            var limit = Math.Min(items.Count, budget.MaxItems);
            List<ResolvedTree.ResolvedElement> inflatedChildren = new(limit);
            for (var i = 0; i < limit; i++)
            {
                // The loop index, not the count of kept children, feeds the id suffix, so ids stay
                // tied to source position when items are skipped.
                if (await InflateItem(repeater, items[i], i, results, environment, ResolvedTree.BuildContext.Plain) is { } child)
                {
                    inflatedChildren.Add(child);
                }
            }
            return new ResolvedTree.ResolvedElement(repeater, inflatedChildren);
        }

        public async ValueTask<int> InflateSliceAsync(
            NavAppRepeaterElement repeater,
            IEnvironment<Value> environment,
            RepeaterMaterializationState state,
            int maxItemsThisSlice,
            ResolvedTree.BuildContext context)
        {
            // Evaluated only on the first slice; later slices reuse the sequence cached in the
            // state.
            state.Source ??= await Expression.ExpressionEvaluator.EvaluateSourceSequence(repeater.SourceExpression, environment);
            var source = state.Source;
            var start = state.MaterializedCount;
            // A negative slice size clamps to zero. Example: with 10 items, 8 already done and a
            // slice of 5, end is 10, the call returns 2 and the state is marked exhausted.
            var end = Math.Min(source.Count, start + Math.Max(0, maxItemsThisSlice));
            for (var i = start; i < end; i++)
            {
                if (await InflateItem(repeater, source[i], i, state.ItemConfigsById, environment, context) is { } child)
                {
                    state.InflatedItems.Add(child);
                }
            }

            state.MaterializedCount = end;
            // An empty source is marked exhausted on its first slice, even with a zero slice size.
            if (state.MaterializedCount >= source.Count)
            {
                state.IsExhausted = true;
            }
            // Returns the number of items consumed from the source, which can exceed the number
            // added to InflatedItems when some items inflate to null.
            return end - start;
        }

        private async ValueTask<ResolvedTree.ResolvedElement?> InflateItem(
            NavAppRepeaterElement repeater,
            Value item,
            int itemIndex,
            Dictionary<NavAppElementId, ResolvedTree.ElementConfig> results,
            IEnvironment<Value> environment,
            ResolvedTree.BuildContext context)
        {
            // An item template that is itself a repeater is not inflated, so the item yields no
            // child.
            if (repeater.ItemTemplate is NavAppRepeaterElement)
            {
                return null;
            }
            var itemEnvironment = Expression.EvaluationEnvironmentBuilder.ExtendWithItem(environment, repeater.ItemVariableName, item);
            var transformed = await Expression.ExpressionEvaluator.TryEvaluateItemTransform(repeater.ItemTransform, itemEnvironment);
            if (!transformed.TryGetValue(out var transformedItem))
            {
                return null;
            }
            // Built from the outer environment, not itemEnvironment, so the transformed value
            // replaces the raw item under the same variable name.
            var inflatedEnvironment = Expression.EvaluationEnvironmentBuilder.ExtendWithItem(
                environment,
                repeater.ItemVariableName,
                transformedItem);

            // Template id "row" at index 3 becomes "row_3". The copy is null when the template is
            // not a container, repeater, rectangle or toggle, and unsupported children inside a
            // container are dropped.
            var childTemplate = CopyTemplate(repeater.ItemTemplate, $"_{itemIndex}");
            if (childTemplate is null)
            {
                return null;
            }
            return await _evaluateInflatedChild(childTemplate, results, inflatedEnvironment, context);
        }

        /// <summary>Duplicates a repeater item subtree with unique element ids.</summary>
        private static NavAppElement? CopyTemplate(NavAppElement element, string suffix) => element switch
        {
            NavAppContainerElement container => container with
            {
                Id = new NavAppElementId(container.Id + suffix),
                Children = [.. container.Children.Select(child => CopyTemplate(child, suffix)).Where(child => child is not null)],
            },
            NavAppRepeaterElement nested => CopyRepeaterTemplate(nested, suffix),
            NavAppRectangleElement rectangle => rectangle with { Id = new NavAppElementId(rectangle.Id + suffix) },
            NavAppToggleElement toggle => toggle with { Id = new NavAppElementId(toggle.Id + suffix) },
            _ => null,
        };

        /// <summary>
        /// The nested repeater's template gets the same suffix, and the whole nested repeater is
        /// dropped when its template cannot be copied.
        /// </summary>
        private static NavAppRepeaterElement? CopyRepeaterTemplate(NavAppRepeaterElement repeater, string suffix)
        {
            var copiedTemplate = CopyTemplate(repeater.ItemTemplate, suffix);
            return copiedTemplate is null
                ? null
                : repeater with
                {
                    Id = new NavAppElementId(repeater.Id + suffix),
                    ItemTemplate = copiedTemplate,
                };
        }

        /// <summary>
        /// Resolves a cloned template using the item-bound environment and the given build context,
        /// with the results dictionary passed through from the caller.
        /// </summary>
        public delegate ValueTask<ResolvedTree.ResolvedElement> EvaluateInflatedChild(
            NavAppElement inflatedElement,
            Dictionary<NavAppElementId, ResolvedTree.ElementConfig> results,
            IEnvironment<Value> environment,
            ResolvedTree.BuildContext context);
    }
}
