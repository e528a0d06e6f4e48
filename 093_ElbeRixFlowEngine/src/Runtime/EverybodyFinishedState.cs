using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime
{
    /// <summary>
    /// Holds information about the completion or non-completion of the task associated with a <see cref="MultipleConvergence"/>.
    /// </summary>
    public class EverybodyFinishedState
    {
        /// <param name="completed">Whether or not the task associated with a <see cref="MultipleConvergence"/> was completed by issuing an advance command.</param>
        /// <param name="trinkets">
        /// The final <see cref="ITrinketSpace"/> of the <see cref="UserWorkflowExecution"/> that completed the task. May be empty, when
        /// a task was completed automatically because everyone declined, or everyone else declined.
        /// </param>
        public EverybodyFinishedState(bool completed, IMaybe<ITrinketSpace> trinkets)
        {
            Completed = completed;
            Trinkets = trinkets;
        }

        public bool Completed { get; }

        /// <summary>
        /// We can only advance the execution if we have trinkets, when after running the machine, an execution is available to advance.
        /// If all branches end in a decline target, no execution will be available, and no trinkets will be available after running
        /// the machine as a result.
        /// </summary>
        public IMaybe<ITrinketSpace> Trinkets { get; }
    }
}
