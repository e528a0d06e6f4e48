/*
 * Base packed sub-task: workflow version, text, icon string, identity, start variable mappings and
 * the ids of executions already started.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedSubTask : PackingContainer
    {
        /// <summary>
        /// WorkflowVersion and Identity are strings here, while SubTaskContainer holds them as
        /// Guids.
        /// </summary>
        public PackedString WorkflowVersion
        {
            get;
            set;
        }

        public PackedString Text
        {
            get;
            set;
        }

        public PackedString IconString
        {
            get;
            set;
        }

        public PackedString Identity
        {
            get;
            set;
        }

        public PackedList StartVariableMappings
        {
            get;
            set;
        }

        /// <summary>
        /// Started executions are a PackedObject over a Guid list.
        /// </summary>
        public PackedObject<List<Guid>> StartedExecuctionIdentities
        {
            get;
            set;
        }
    }
}
