using System;
using System.Collections.Generic;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.UI.ApiConnector
{
    internal class IteratorUtils
    {
        /// <summary>
        /// Maps exactly one option to its label. A combined value that matches no case reaches the
        /// default and throws, so combinations must go through GetIteratorOptionFullDescription.
        /// </summary>
        public static string GetIteratorOptionDescription(IteratorOptions option)
        {
            switch (option)
            {
                // NoOptions has no label, so it shows as an empty string.
                case IteratorOptions.NoOptions: return string.Empty;
                case IteratorOptions.IndependentOperations: return "Independent operations";
                case IteratorOptions.ContinueIterationOnError: return "Continue iteration on error";
                case IteratorOptions.GroupInSingleChangesSet: return "Batch with single change set";
                case IteratorOptions.GroupInIndependentOperations: return "Batch with independent operations";
                case IteratorOptions.UseRelativeUri: return "Use relative uri";
                case IteratorOptions.UseJsonBatch: return "Use json batch";
                case IteratorOptions.KeepConnectionOpen: return "Keep connection open";
                case IteratorOptions.UseSameTransaction: return "Use same transaction for all operations";
                case IteratorOptions.UseBulkRequest: return "Bulk request";
                default: throw new ArgumentOutOfRangeException(nameof(option), option, null);
            }
        }

        /// <summary>
        /// Each flag is tested on its own, so the summary order follows this if chain and not the
        /// order the flags were set. NoOptions is never tested, so it adds no entry.
        /// </summary>
        public static string GetIteratorOptionFullDescription(IteratorOptions option)
        {
			List<string> values = new List<string>();
            if (option.HasFlag(IteratorOptions.IndependentOperations))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.IndependentOperations));
            }

            if (option.HasFlag(IteratorOptions.ContinueIterationOnError))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.ContinueIterationOnError));
            }

            if (option.HasFlag(IteratorOptions.GroupInSingleChangesSet))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.GroupInSingleChangesSet));
            }

            if (option.HasFlag(IteratorOptions.GroupInIndependentOperations))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.GroupInIndependentOperations));
            }

            if (option.HasFlag(IteratorOptions.UseRelativeUri))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.UseRelativeUri));
            }

            if (option.HasFlag(IteratorOptions.UseJsonBatch))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.UseJsonBatch));
            }

            if (option.HasFlag(IteratorOptions.KeepConnectionOpen))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.KeepConnectionOpen));
            }

            if (option.HasFlag(IteratorOptions.UseSameTransaction))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.UseSameTransaction));
            }

            if (option.HasFlag(IteratorOptions.UseBulkRequest))
            {
                values.Add( GetIteratorOptionDescription(IteratorOptions.UseBulkRequest));
            }

            // Joined with a bare comma and no space, e.g. "Use relative uri,Keep connection open".
            // If no tested flag is set, the result is an empty string.
            return string.Join(",", values);
        }

        /// <summary>
        /// A zero flag always counts as set here, because (options &amp; 0) == 0 for any options.
        /// </summary>
        internal static bool IsFlagSet(IteratorOptions options, IteratorOptions flag)
        {
            // Every bit of flag must be present in options, so a multi-bit flag is only reported
            // when all of its bits are set.
            return (options & flag) == flag;
        }
    }
}
