/*
 * Plain holders that carry values read by the JSON type converters into the constructors and
 * factories of the job-state and running-job types. The two running-job holders wrap the shared
 * RunningJobContainer as Parent and add only what their job type stores.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Runtime.JobState.TypeConverters.Containers
{
    public class JobStateContainerContainer
    {
        public JobStateContainerContainer(IEnumerable<RunningJob> runningJobs, string[] consumed)
        {
            RunningJobs = runningJobs;
            // Consumed holds the keys read from the consumed list; JobStateContainerTypeConverter
            // writes that list from ConsumedJobKeys.
            Consumed = consumed;
        }

        public IEnumerable<RunningJob> RunningJobs { get; private set; }
        public IEnumerable<string> Consumed { get; private set; }
    }

    public class LocallyStartedRunningJobContainer
    {
        public LocallyStartedRunningJobContainer(RunningJobContainer parent)
        {
            Parent = parent;
        }

        public RunningJobContainer Parent { get; private set; }
    }

    public class PickedUpRunningJobContainer
    {
        public PickedUpRunningJobContainer(ElbeRix.Flow.Communication.DC.SharedExecutionInfo executionInfo, RunningJobContainer parent)
        {
            ExecutionInfo = executionInfo;
            Parent = parent;
        }

        public ElbeRix.Flow.Communication.DC.SharedExecutionInfo ExecutionInfo { get; }
        public RunningJobContainer Parent { get; }
    }

}
