/*
 * Stands for a trinket that a scheduled workflow task will produce, identified only by that task's
 * Guid. Resolving, waiting and cancelling each hand the Guid to the given IWorkflowTaskScheduler,
 * whose EndAsync, WaitAsync and CancelAsync do the work. The Guid property is kept out of XML by
 * XmlIgnore and is serialized instead through __WorkflowTaskGuid, while __WorkflowTask offers a
 * write-only way to set it from a WorkflowTask. TrinketFutureException carries a default message
 * for a future that cannot be resolved yet.
 */
using ElbeRix.Connector.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Workflow.Variables;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace ElbeRix.Workflow.Trinkets
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class TrinketFuture : TrinketProxy
    {
        [XmlElement("IsDefinitelyOnline")]
        [JsonProperty("IsDefinitelyOnline" /* Newtonsoft Json serializable */)] 
        public bool IsDefinitelyOnline { get; set; }

        [XmlIgnore]
        public Guid WorkflowTaskGuid { get; private set; }

        /// <summary>
        /// Obsolete as an error so that only serializers use it, through reflection;
        /// WorkflowTaskGuid keeps its default until a serialized value sets it.
        /// </summary>
        [Obsolete("Used by XmlSerializer", true)]
        public TrinketFuture() { }

        public TrinketFuture(Guid workflowTaskGuid)
        {
            WorkflowTaskGuid = workflowTaskGuid;
        }

        public override Task<Trinket> ResolveAsync(IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            return workflowTaskScheduler.EndAsync(this.WorkflowTaskGuid);
        }

        public override Task When(IWorkflowTaskScheduler workflowTaskScheduler)
        {
            return workflowTaskScheduler.WaitAsync(this.WorkflowTaskGuid);
        }

        public override Task CancelAsync(IWorkflowTaskScheduler workflowTaskScheduler)
        {
            return workflowTaskScheduler.CancelAsync(this.WorkflowTaskGuid);
        }

        [XmlElement("WorkflowTaskGuid")]
        [JsonProperty("WorkflowTaskGuid" /* Newtonsoft Json serializable */)] 
        public Guid __WorkflowTaskGuid
        {
            get { return WorkflowTaskGuid; }
            set { WorkflowTaskGuid = value; }
        }

        [XmlElement("WorkflowTaskGuid")]
        public WorkflowTask __WorkflowTask
        {
            set { WorkflowTaskGuid = value.Guid; }
        }

    }

    public class TrinketFutureException : Exception
    {
        public TrinketFutureException()
            : this("The trinket future cannot be resolved yet.")
        {
        }

        public TrinketFutureException(string message)
            : base(message)
        {
        }
    }

}
