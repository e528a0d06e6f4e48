/*
 * Packed sub-task with output, built on PackedSubTask. It adds pill templates and pills, output
 * variable data, blurb templates, a finished text template and new text. The checklist and item
 * creation sub-tasks build on it.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedOutputSubTask : PackingContainer<PackedSubTask>
    {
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

        /// <summary>
        /// Output variables are flattened to a single string, while VerbSubTaskContainer holds a
        /// WorkflowVariableCollection under the same name.
        /// </summary>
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

        public PackedList BlurbTemplates
        {
            get;
            set;
        }

        public PackingContainer FinishedSubTaskTextTemplate
        {
            get;
            set;
        }

        public PackedString NewText
        {
            get;
            set;
        }
    }
}
