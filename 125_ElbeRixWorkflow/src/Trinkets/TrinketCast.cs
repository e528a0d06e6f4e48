/*
 * Wraps another trinket proxy so that, once resolved, its trinket is converted to type T through
 * TrinketConvert. Waiting and cancelling pass straight to the wrapped proxy, and flattening
 * rebuilds the cast around the flattened subject, so the conversion survives flattening. The
 * private subject is serialized to XML and JSON through the public __Subject property.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Variables;
using ElbeRix.Common;
using Newtonsoft.Json;
using ElbeRix.Workflow.Trinkets;

namespace ElbeRix.Workflow.Trinkets
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class TrinketCast<T> : TrinketProxy where T : Trinket
    {
        private TrinketProxy subject;

        /// <summary>
        /// Marked obsolete as an error so code cannot call it, while serializers still construct
        /// the object by reflection and then fill __Subject.
        /// </summary>
        [Obsolete("Used by XmlSerializer", true)]
        public TrinketCast()
        {
        }

        public TrinketCast(TrinketProxy subject)
        {
            this.subject = subject;
        }

        public override async System.Threading.Tasks.Task<Trinket> ResolveAsync(IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // The subject must finish resolving before it can be converted; ConfigureAwait(false)
            // keeps the continuation off any captured context.
            var t = await this.subject.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);

            return TrinketConvert.Convert<T>(t);
        }

        public override System.Threading.Tasks.Task When(IWorkflowTaskScheduler workflowTaskScheduler)
        {
            return this.subject.When(workflowTaskScheduler);
        }

        public override TrinketProxy Flatten(IReadOnlyDictionary<string, TrinketProxy> trinkets)
        {
            return new TrinketCast<T>(this.subject.Flatten(trinkets));
        }

        public override System.Threading.Tasks.Task CancelAsync(IWorkflowTaskScheduler workflowTaskScheduler)
        {
            return this.subject.CancelAsync(workflowTaskScheduler);
        }

        [XmlElement("Subject")]
        [JsonProperty("Subject" /* Newtonsoft Json serializable */)] 
        public TrinketProxy __Subject
        {
            get { return subject; }
            set { subject = value; }
        }
    }
}
