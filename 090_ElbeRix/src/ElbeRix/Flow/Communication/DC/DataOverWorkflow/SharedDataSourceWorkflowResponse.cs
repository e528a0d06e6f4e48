using ElbeRix.Flow.Communication.DC.Engine;

namespace ElbeRix.Flow.Communication.DC.DataOverWorkflow
{
    /// <summary>
    ///     Represents an execution result for a data source workflow.
    /// </summary>
    public class SharedDataSourceWorkflowResponse
    {
        /// <summary>
        ///     Gets or sets the records.
        /// </summary>
        public SharedTable Output { get; set; }

        /// <summary>
        /// Total matching record count, which can exceed the rows returned in Output.
        /// </summary>
        public int TotalCount { get; set; }
    }
}
