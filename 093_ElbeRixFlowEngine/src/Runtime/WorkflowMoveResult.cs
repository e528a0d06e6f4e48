/*
 * Carries the outcome of a workflow move as either a bool or a WorkflowFailure, plus an optional
 * time measurement. Implicit conversions let a method return either of them directly.
 */
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class WorkflowMoveResult : ResultOrFailure<bool, WorkflowFailure>
    {
        public WorkflowMoveResult(bool result) : base(result) { }
        public WorkflowMoveResult(WorkflowFailure failure) : base(failure) { }

        public static implicit operator WorkflowMoveResult(bool result)
        {
            return new WorkflowMoveResult(result);
        }

        public static implicit operator WorkflowMoveResult(WorkflowFailure failure)
        {
            return new WorkflowMoveResult(failure);
        }

        public TimeMeasurement Measurement { get; set; }

        /// <summary>
        /// Sets the measurement on this same instance and returns it, so the call can be chained
        /// onto a result that was just converted.
        /// </summary>
        public WorkflowMoveResult WithMeasurement(TimeMeasurement measurement)
        {
            Measurement = measurement;
            return this;
        }

    }
}
