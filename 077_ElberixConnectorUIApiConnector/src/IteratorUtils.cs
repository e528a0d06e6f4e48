/*
 * Turns IteratorOptions values into display text. One method maps a single option to a fixed
 * label. Another tests nine flags in turn and joins the labels of those that are set, fetching
 * each label from the first. A third tests whether every bit of a flag is present. No state is
 * shared, so each call depends only on its arguments.
 */
using System;
using System.Collections.Generic;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.UI.ApiConnector
{
    internal class IteratorUtils
    {
        public static string GetIteratorOptionDescription(IteratorOptions option)
        {
            // The switch matches exact values only. A combination of several flags, or any value
            // not listed, falls to default and throws ArgumentOutOfRangeException, so combined
            // values belong in GetIteratorOptionFullDescription instead.
            switch (option)
            {
                // None has no label, so it shows as an empty string.
                case IteratorOptions.None: return string.Empty;
                case IteratorOptions.IndependentOperations: return "Independent operations";
                case IteratorOptions.ContinueOnError: return "Continue iteration on error";
                case IteratorOptions.ODataBatchWithSingleChangeSet: return "Batch with single change set";
                case IteratorOptions.ODataBatchWithIndependentOperations: return "Batch with independent operations";
                case IteratorOptions.ODataUseRelativeUri: return "Use relative uri";
                case IteratorOptions.ODataUseJsonBatch: return "Use json batch";
                case IteratorOptions.KeepConnectionOpen: return "Keep connection open";
                case IteratorOptions.DatabaseSameTransaction: return "Use same transaction for all operations";
                case IteratorOptions.M3Bulk: return "Bulk request";
                default: throw new ArgumentOutOfRangeException(nameof(option), option, null);
            }
        }

        /// <summary>
        /// Each flag is tested on its own, so the summary order follows this if chain and not the
        /// order the flags were set. None is never tested, so it adds no entry.
        /// </summary>
        public static string GetIteratorOptionFullDescription(IteratorOptions option)
        {
			List<string> values = new List<string>();
            // Each label comes from GetIteratorOptionDescription called with the single flag, so
            // both methods show the same text for a flag.
            if (option.HasFlag(IteratorOptions.IndependentOperations))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.IndependentOperations));
            }

            if (option.HasFlag(IteratorOptions.ContinueOnError))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.ContinueOnError));
            }

            if (option.HasFlag(IteratorOptions.ODataBatchWithSingleChangeSet))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.ODataBatchWithSingleChangeSet));
            }

            if (option.HasFlag(IteratorOptions.ODataBatchWithIndependentOperations))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.ODataBatchWithIndependentOperations));
            }

            if (option.HasFlag(IteratorOptions.ODataUseRelativeUri))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.ODataUseRelativeUri));
            }

            if (option.HasFlag(IteratorOptions.ODataUseJsonBatch))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.ODataUseJsonBatch));
            }

            if (option.HasFlag(IteratorOptions.KeepConnectionOpen))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.KeepConnectionOpen));
            }

            if (option.HasFlag(IteratorOptions.DatabaseSameTransaction))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.DatabaseSameTransaction));
            }

            if (option.HasFlag(IteratorOptions.M3Bulk))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.M3Bulk));
            }

            // Labels are joined with a comma and no space, and a value with none of the tested
            // flags set gives an empty string. For example, ContinueOnError | KeepConnectionOpen
            // gives "Continue iteration on error,Keep connection open".
            return string.Join(",", values);
        }

        internal static bool IsFlagSet(IteratorOptions options, IteratorOptions flag)
        {
            // Masking with flag and comparing to flag is true only when every bit of flag appears
            // in options, and a zero flag always gives true. For example, A|B tested against A|C
            // is false because the bit of C is missing.
            return (options & flag) == flag;
        }
    }
}
