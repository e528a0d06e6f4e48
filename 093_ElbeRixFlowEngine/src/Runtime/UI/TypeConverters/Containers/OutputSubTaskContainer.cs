/*
 * Holds the output-related parts of a sub-task: the pill templates and rendered pills, the
 * workflow output variables, the output variable name, blurb templates, the finished text
 * template, a new-item text and the parent SubTaskContainer. Its first four fields are also the
 * first four that VerbSubTaskTypeConverter reads and writes.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System.Collections.Generic;
    using ElbeRix.Flow.Engine.Model.Variables;
    using ElbeRix.Flow.Engine.Text;

    public class OutputSubTaskContainer
    {
        public OutputSubTaskContainer(
            IEnumerable<TemplateString> pillTemplates,
            IEnumerable<string> pills,
            WorkflowVariableCollection workflowOutputVariables,
            string outputVariableName,
            IEnumerable<BlurbTemplate> blurbTemplates,
            TemplateString finishedSubTaskText,
            string newText,
            SubTaskContainer parent)
        {
            // PillTemplates and Pills are two separate sequences stored as given. Nothing checks
            // that their lengths match.
            this.PillTemplates = pillTemplates;
            this.Pills = pills;
            this.WorkflowOutputVariables = workflowOutputVariables;
            this.OutputVariableName = outputVariableName;
            this.BlurbTemplates = blurbTemplates;
            this.FinishedSubTaskText = finishedSubTaskText;
            this.NewText = newText;
            this.Parent = parent;
        }

        public IEnumerable<TemplateString> PillTemplates { get; private set; }

        public IEnumerable<string> Pills { get; private set; }

        /// <summary>
        /// Kept as the collection object passed in, not rebuilt or copied.
        /// </summary>
        public WorkflowVariableCollection WorkflowOutputVariables { get; private set; }

        public string OutputVariableName { get; private set; }

        public IEnumerable<BlurbTemplate> BlurbTemplates { get; private set; }

        public TemplateString FinishedSubTaskText { get; private set; }

        public string NewText { get; private set; }

        public SubTaskContainer Parent { get; private set; }
    }
}
