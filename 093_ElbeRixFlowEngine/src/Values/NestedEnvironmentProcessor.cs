/*
 * Runs a caller-supplied row processor over each record in a sequence value, evaluating every row
 * inside one evaluation environment whose extra layer is replaced with that row's environment
 * before each call. ProcessSequenceOfRecords builds that environment once and hands it to either
 * the materialized or the asynchronous reader, and both put any predefined items first in the
 * result. Non-record items are skipped, and a null result from the processor leaves the row out
 * without advancing the index.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;

namespace ElbeRix.Flow.Engine.Values
{
    /// <summary>
    /// A small utility that iterates rows while maintaining a per-row environment that extends the outer
    /// evaluation environment.
    /// </summary>
    /// <typeparam name="T">The row item type.</typeparam>
    public sealed class NestedEnvironmentProcessor<T> where T : class
    {
        /// <summary>
        /// The index counts only earlier rows that produced a non-null result, not positions in the
        /// source sequence.
        /// </summary>
        public delegate ValueTask<T?> RowProcessorDelegate(
            Value row,
            EvaluationEnvironment evaluationEnvironment,
            int index);

        private readonly RowProcessorDelegate _rowProcessor;

        public NestedEnvironmentProcessor(RowProcessorDelegate rowProcessor)
        {
            _rowProcessor = rowProcessor;
        }
        
        /// <summary>
        /// Iterates sequences while keeping a single row environment that extends
        /// the outer evaluation environment. The row processor receives the mapped environment and row value.
        /// </summary>
        public async ValueTask<IReadOnlyList<T>> ProcessSequenceOfRecords(
            Value source,
            IEnvironment<Value> environment,
            IEnvironment<IModule<Value>> modules,
            RuntimeOptions runtimeOptions,
            IReadOnlyList<T>? predefinedItems = null,
            CancellationToken cancellationToken = default)
        {
            if (!source.IsSequence())
                return Array.Empty<T>();

            // One replaceable layer serves all rows, so the outer environment is extended once and
            // each row only swaps this layer's contents.
            var replaceable = new ReplaceableEnvironment<Value>();
            // The evaluation environment is disposed when this method returns, which is why both
            // readers are awaited here rather than their tasks being returned directly.
            using var evaluationEnvironment = EvaluationEnvironment.FromEnvironment(
                environment.Extend(replaceable),
                modules,
                runtimeOptions,
                cancellationToken);

            // A materialized sequence is tried first so its count can size the result list. A
            // sequence matching neither form gives an empty list, even when predefined items were
            // passed.
            if (source.IsMaterializedSequence(out var materializedSeq))
            {
                return await ReadMaterializedSequence(
                    materializedSeq,
                    replaceable,
                    evaluationEnvironment,
                    predefinedItems ?? Array.Empty<T>());
            }
            if (source.IsSequence(out var asyncSeq))
            {
                return await ReadAsyncSequence(
                    asyncSeq,
                    replaceable,
                    evaluationEnvironment,
                    predefinedItems ?? Array.Empty<T>(),
                    cancellationToken);
            }
            return Array.Empty<T>();
        }

        private async ValueTask<IReadOnlyList<T>> ReadMaterializedSequence(
            IReadOnlyList<Value> source,
            ReplaceableEnvironment<Value> replaceable,
            EvaluationEnvironment evaluationEnvironment,
            IReadOnlyList<T> predefinedItems)
        {
            var result = new List<T>(source.Count + predefinedItems.Count);
            // The index starts at zero regardless of predefined items. For example, with two
            // predefined items and records A and B where A yields null, B receives index 0 and the
            // result holds three items.
            var nextIndex = 0;
            result.AddRange(predefinedItems);
            for (var i = 0; i < source.Count; i++)
            {
                var item = source[i];
                if (!item.IsRecord(out _))
                    continue;

                // A fresh None is made per row because ToEnvironment takes it by reference.
                var noPrefix = (Maybe<string>)Maybe.None;
                replaceable.ReplaceEnv(item.ToEnvironment(ref noPrefix));
                var processed = await _rowProcessor(item, evaluationEnvironment, nextIndex);
                if (processed is not null)
                {
                    result.Add(processed);
                    nextIndex++;
                }
            }

            return result;
        }

        private async ValueTask<IReadOnlyList<T>> ReadAsyncSequence(
            IAsyncEnumerable<Value> asyncSequence,
            ReplaceableEnvironment<Value> replaceable,
            EvaluationEnvironment evaluationEnvironment,
            IReadOnlyList<T> predefinedItems,
            CancellationToken cancellationToken)
        {
            var result = new List<T>();
            var nextIndex = 0;
            result.AddRange(predefinedItems);
            // The token is applied to the enumeration here, so cancellation can end the loop
            // between rows.
            await foreach (var item in asyncSequence.WithCancellation(cancellationToken))
            {
                if (!item.IsRecord(out _))
                    continue;

                var noPrefix = (Maybe<string>)Maybe.None;
                replaceable.ReplaceEnv(item.ToEnvironment(ref noPrefix));
                var processed = await _rowProcessor(item, evaluationEnvironment, nextIndex);
                if (processed is not null)
                {
                    result.Add(processed);
                    nextIndex++;
                }
            }

            return result;
        }
    }
}
