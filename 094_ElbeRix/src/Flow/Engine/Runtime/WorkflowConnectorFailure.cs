/*
 * Records a failure raised at a machine step together with the exception behind it; both are
 * required on construction, and the failure's display text is simply the exception's message.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    using System;
    using ElbeRix.Flow.Engine.Model;
    using _ = ElbeRix.Flow.Engine.Resources.strings;

    public class WorkflowConnectorFailure : WorkflowFailure
    {
        public WorkflowConnectorFailure(MachineStep step, Exception exception)
        {
            if (step == null) throw new ArgumentNullException("step");
            if (exception == null) throw new ArgumentNullException("exception");

            Step = step;
            Exception = exception;
        }

        public Exception Exception { get; private set; }

        public MachineStep Step { get; private set; }

        public override string DisplayText
        {
            get { return Exception.Message; }
        }
    }
}
