/*
 * Each option is a distinct power of two, so several can be combined with bitwise OR and tested
 * individually.
 */
using System;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Model
{
    [Flags]
    public enum IteratorOptions
    {
        /// <summary>
        /// Zero means no option is set, and HasFlag(None) is true for every value.
        /// </summary>
        None = 0,
        IndependentOperations = 1,
        ContinueOnError = 2,
        ODataBatchWithSingleChangeSet = 4,
        ODataBatchWithIndependentOperations = 8,
        ODataUseRelativeUri = 16,
        ODataUseJsonBatch = 32,
        KeepConnectionOpen = 64,
        DatabaseSameTransaction = 128,
        M3Bulk = 256
    }
}
