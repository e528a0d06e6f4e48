/*
 * Packed verb sub-task built on PackedSubTask. It adds invoked and multiple-invoke flags, result
 * trinkets, pill templates and pills, and output variable data.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedVerbSubTask : PackingContainer<PackedSubTask>
    {
        /// <summary>
        /// Invoked and AllowMultipleInvokes are independent flags; this type does not relate them.
        /// </summary>
        public PackedBoolean Invoked
        {
            get;
            set;
        }

        public PackedBoolean AllowMultipleInvokes
        {
            get;
            set;
        }

        /// <summary>
        /// The results are packed as a list.
        /// </summary>
        public PackedList ResultTrinkets
        {
            get;
            set;
        }

        public PackedList PillTemplates
        {
            get;
            set;
        }

        public PackedObject<List<string>> Pills
        {
            get;
            set;
        }

        public PackedString WorkflowOutputVariables
        {
            get;
            set;
        }

        public PackedString OutputVariableName
        {
            get;
            set;
        }
    }
}
