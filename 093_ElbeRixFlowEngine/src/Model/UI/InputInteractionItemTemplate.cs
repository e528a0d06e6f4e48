/*
 * Base for items that capture user input into a named output variable. It marks these items as
 * editable and carries a reload merge strategy alongside the output name, while subclasses state
 * which variable they produce. Packing adds the output name on top of the base item data.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using System;

namespace ElbeRix.Flow.Engine.Model.UI {
    public abstract class InputInteractionItemTemplate : InteractionItemTemplate {
        public override bool IsReadOnly => false;

        public string OutputVariableName { get; set; }

        public ReloadMergeStrategy ReloadMergeStrategy { get; }

        public abstract WorkflowVariable GetOutputVariable(WorkflowVariableCollection input);

        /// <summary>
        /// Reached only through the protected two-argument constructor, which supplies a new Guid.
        /// </summary>
        private InputInteractionItemTemplate(string outputVariableName, Guid identity, ReloadMergeStrategy reloadMergeStrategy) : base(identity) {
            OutputVariableName = outputVariableName;
            ReloadMergeStrategy = reloadMergeStrategy;
        }

        /// <summary>
        /// Sets the layout row and hide condition directly, for callers that already hold an
        /// identity.
        /// </summary>
        protected InputInteractionItemTemplate(string outputVariableName, int layoutRow, TemplateString conditionToHideTemplate, Guid identity, ReloadMergeStrategy reloadMergeStrategy) 
            : base(identity, layoutRow) {
            OutputVariableName = outputVariableName;
            ReloadMergeStrategy = reloadMergeStrategy;
            ConditionToHideTemplate = conditionToHideTemplate;
        }

        protected InputInteractionItemTemplate(string outputVariableName, ReloadMergeStrategy reloadMergeStrategy) : this(outputVariableName, Guid.NewGuid(), reloadMergeStrategy) {
        }
		
        /// <summary>
        /// Writes only the output variable name here; identity, layout row and hide condition
        /// travel in the parent built by the base Pack.
        /// </summary>
        protected PackedInputInteractionItemTemplate Pack(PackingContext context)
            => new PackedInputInteractionItemTemplate {
                    OutputVariableName = OutputVariableName,
                }.WithParent(base.Pack(context));

        protected InputInteractionItemTemplate(PackedInputInteractionItemTemplate packed, PackingContext context) : base(packed.Parent) {
            OutputVariableName = packed.OutputVariableName;
        }

        protected InputInteractionItemTemplate(InputInteractionItemTemplateContainer container, PackingContext context) : base(container.Parent, context) {
            OutputVariableName = container.OutputVariableName;
            ReloadMergeStrategy = container.ReloadMergeStrategy;
        }
    }
}
