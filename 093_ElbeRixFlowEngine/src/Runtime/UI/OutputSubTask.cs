/*
 * Abstract base for sub-tasks that produce output: subclasses supply the errands and compute the
 * output trinket. This class carries the pill templates, the current pill strings, the workflow's
 * output variable schema, an output variable name, blurb templates, a finished-text template and a
 * new-text string. Pills start empty and are replaced wholesale through the setter, which copies
 * into a private list. Pack writes all seven of these alongside the base SubTask packing, and the
 * packed constructor reverses each step. A field added here therefore has to go into Pack and into
 * both restoring constructors.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public abstract class OutputSubTask : SubTask
    {
        /// <summary>
        /// Backing store for Pills; the setter copies into it, so later changes to the caller's
        /// sequence do not reach it.
        /// </summary>
        List<string> pills;

        public IEnumerable<string> Pills { get { return pills; }
            set {
                pills = value.ToList();
            }
        }

        public IEnumerable<TemplateString> PillTemplates { get;  }
        public WorkflowVariableCollection WorkflowOutputVariables { get;  }
        public string OutputVariableName { get;  }

        public IEnumerable<BlurbTemplate> BlurbTemplates { get; }

        public TemplateString FinishedSubTaskTextTemplate { get; }

        public string NewText { get;  }

        public abstract IEnumerable<Errand> Errands { get; }

        /// <summary>
        /// Subclasses compute the single output trinket from the given trinket space and context.
        /// </summary>
        public abstract Task<Trinket> Output(ITrinketSpace trinkets,IExecutionContext context);


        public OutputSubTask(
            string text, string iconString, IEnumerable<TemplateString> pillTemplates,
            System.Guid workflowVersion,
            WorkflowVariableCollection workflowOutputVariables, string outputVariableName,
            VariableMappingCollection startVariableMappings, 
            string newText,
            TemplateString finishedSubTaskTextTemplate        ,
            IEnumerable<BlurbTemplate> blurbTemplates
            )
            : base(text, iconString,  workflowVersion,  startVariableMappings)
        {
            PillTemplates = pillTemplates;
            // Pills are not taken from the constructor arguments; they begin empty until the
            // setter is used.
            pills = new List<string>();
            WorkflowOutputVariables = workflowOutputVariables;
            OutputVariableName = outputVariableName;
            NewText = newText;
            FinishedSubTaskTextTemplate = finishedSubTaskTextTemplate;
            BlurbTemplates = blurbTemplates;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Output variables are packed as a VariableSchema, and the two template lists go
            // through Packer.PackMany, each cast to ICanBePacked.
            return new PackedOutputSubTask()
            {
                PillTemplates = Packer.PackMany(PillTemplates.Cast<ICanBePacked>(),packingContext),
                Pills = Pills.ToList(),
                WorkflowOutputVariables = VariableSchema.Create(WorkflowOutputVariables),
                OutputVariableName = OutputVariableName,
                BlurbTemplates = Packer.PackMany(BlurbTemplates.Cast<ICanBePacked>(),packingContext),
                FinishedSubTaskTextTemplate = packingContext.Pack(FinishedSubTaskTextTemplate),
                NewText = NewText
             }.WithParent(base.Pack(packingContext));
        }

        public OutputSubTask(PackedOutputSubTask packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            PillTemplates = Unpacker.UnpackMany<TemplateString>(packed.PillTemplates, packingContext);
            Pills = packed.Pills.Thing;
            // Rebuilds the collection from the parsed schema, the inverse of VariableSchema.Create
            // in Pack.
            WorkflowOutputVariables = new WorkflowVariableCollection(VariableSchema.Parse(packed.WorkflowOutputVariables));
            OutputVariableName = packed.OutputVariableName;
            BlurbTemplates = Unpacker.UnpackMany<BlurbTemplate>(packed.BlurbTemplates,packingContext);
            FinishedSubTaskTextTemplate = packingContext.Unpack<TemplateString>(packed.FinishedSubTaskTextTemplate);
            NewText = packed.NewText;
        }
        protected OutputSubTask(Runtime.UI.TypeConverters.Containers.OutputSubTaskContainer container,PackingContext context) : base(container.Parent,context)
        {
            PillTemplates = container.PillTemplates;
            // Goes through the Pills setter, so the container's sequence is copied rather than
            // shared.
            Pills = container.Pills;
            WorkflowOutputVariables  = container.WorkflowOutputVariables;
            OutputVariableName = container.OutputVariableName;
            BlurbTemplates = container.BlurbTemplates;
            FinishedSubTaskTextTemplate = container.FinishedSubTaskText;
            NewText = container.NewText;
        }
    }
}
