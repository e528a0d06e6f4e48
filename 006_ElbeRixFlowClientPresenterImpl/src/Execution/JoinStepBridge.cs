/*
 * Connects a join step to its job. Continuing is allowed only while the job is not on hold.
 * Refresh runs the job's hold-status check through the base class's AsyncTask, using the error
 * handler given at construction.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    public class JoinStepBridge : Bridge, IJoinStepQuerist, IJoinStepMutator
    {
        private readonly JoinStepInstance _step;
        private readonly Job _job;

        public JoinStepBridge(JoinStepInstance step, Job job, IExceptionCatcher errorHandler) : base(errorHandler)
        {
            _step = step;
            _job = job;
        }

        public bool CanContinue() => !_job.IsOnHold;

        public Task Refresh() => AsyncTask(() => _job.RefreshHoldStatus());

        /// <summary>
        /// The step instance's Guid identity is wrapped as a string-based StepInstanceId.
        /// </summary>
        public StepInstanceId StepInstanceIdentifier() => new StepInstanceId(_step.Identity.ToString());
    }
}
