namespace ElbeRix.Flow.Engine.Runtime
{
    using ElbeRix.Framework;
    using ElbeRix.Flow.Engine.Resources;
    using ElbeRix.Framework.Diagnostic;

    /// <summary>
    /// Container object for encapsulating the outcome of moving through a workflow.
    /// </summary>
    public class WorkflowMoveResult : ResultOrFailure<bool, WorkflowFailure>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowMoveResult"/> class, reporting success.
        /// </summary>
        /// <param name="result">The result value, true if a single move succeeded, otherwise 
        /// false.</param>
        public WorkflowMoveResult(bool result) : base(result)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowMoveResult"/> class, reporting failure.
        /// </summary>
        /// <param name="failure">The failure.</param>
        public WorkflowMoveResult(WorkflowFailure failure) : base(failure)
        {
        }

        /// <inheritdoc />
        public static implicit operator WorkflowMoveResult(bool result)
        {
            // Lets a move method return true or false directly. The Measurement of the new result
            // starts as null.
            return new WorkflowMoveResult(result);
        }

        /// <inheritdoc />
        public static implicit operator WorkflowMoveResult(WorkflowFailure failure)
        {
            // Lets a move method return a failure directly in place of a result.
            return new WorkflowMoveResult(failure);
        }

        /// <summary>
        /// Gets or sets a <see cref="TimeMeasurement"/> object containing information 
        /// about the time it took to execute the executed path. If not initialized it is <c>null</c>.
        /// </summary>
        public TimeMeasurement Measurement { get; set; }

        /// <summary>
        /// Sets the measurement and returns the current object (fluent).
        /// </summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>The current object.</returns>
        public WorkflowMoveResult WithMeasurement(TimeMeasurement measurement)
        {
            // This changes the instance and returns it rather than a copy, so every reference to
            // this result sees the new measurement.
            this.Measurement = measurement;
            return this;
        }
    }
}
