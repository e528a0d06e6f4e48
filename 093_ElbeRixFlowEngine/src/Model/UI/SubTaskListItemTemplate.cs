/*
 * Describes a list of sub-tasks on an interaction screen, where each sub-task template carries
 * text, a workflow version, an icon string and start variable mappings. Create builds each
 * sub-task from its template and wraps them, together with the evaluated hide condition and the
 * habitat, into a SubTaskListItem. Only templates of type OutputSubTaskTemplate contribute output
 * variables. The abstract SubTaskTemplate base holds the shared fields and supplies the packing
 * helper and the constructors that derived sub-task templates call.
 */
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class SubTaskListItemTemplate : MultiInputInteractionItemTemplate, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Assigned only when rebuilding from packed data or from a container; the constructor that
        /// takes templates leaves it at its default value.
        /// </summary>
        private readonly Guid executableIdentity;
        private readonly List<SubTaskTemplate> subTaskTemplates;

        public SubTaskListItemTemplate(IEnumerable<SubTaskTemplate> subTaskTemplates)
        {
            // Copies the sequence into a new list, so later additions to or removals from the
            // caller's collection do not change this template.
            this.subTaskTemplates = subTaskTemplates.ToList();
        }

        public IEnumerable<SubTaskTemplate> SubTaskTemplates => subTaskTemplates;

        public Guid ExecutableIdentity => executableIdentity;

        public override IEnumerable<WorkflowVariable> GetOutputVariables(WorkflowVariableCollection input)
        {
            // Templates of other types are skipped, and each OutputSubTaskTemplate yields one
            // variable computed from the input collection.
            return subTaskTemplates
                .OfType<OutputSubTaskTemplate>()
                .Select(x => x.GetOutputVariable(input));
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            foreach (var item in ConditionToHideTemplate.GetNamesOfUsedVariables())
                yield return item;

            // Names from every sub-template are flattened into one sequence, and the ?? fallback
            // yields nothing more when the list is null.
            var namesOfUsedVariablesInTexts = subTaskTemplates?.SelectMany(s => s.GetNamesOfUsedVariables())
                ?? Enumerable.Empty<string>();

            foreach (var item in namesOfUsedVariablesInTexts)
                yield return item;
        }

        public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            // Each sub-task template is turned into a SubTask through its own Create via
            // SelectAsync, and all of them are awaited before the hide condition is evaluated.
            var subTasks = await this.subTaskTemplates.SelectAsync(t => t.Create(trinkets, languageCode));

            return new SubTaskListItem(this, await ConditionToHideTemplate.IsTruthy(trinkets), habitat, subTasks);
        }

        /// <summary>
        /// Declared with new, so it hides the base Pack rather than overriding it, and a call made
        /// through a base-typed reference reaches the base method instead.
        /// </summary>
        public new PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedSubTaskListItemTemplate()
            {
                ExecutableIdentity = this.executableIdentity.ToString(),
                SubTaskTemplates = Packer.PackMany(this.SubTaskTemplates.Cast<ICanBePacked>(), packingContext),
            }.WithParent(base.Pack(packingContext));
        }

        public SubTaskListItemTemplate(PackedSubTaskListItemTemplate packed, PackingContext context)
            : base(packed.Parent, context)
        {
            // Guid.Parse throws if the packed identity is null or is not a valid Guid string.
            this.executableIdentity = Guid.Parse(packed.ExecutableIdentity);
            this.subTaskTemplates = Unpacker.UnpackMany<SubTaskTemplate>(packed.SubTaskTemplates, context)
                 .ToList();
        }

        internal SubTaskListItemTemplate(SubTaskListItemTemplateContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            this.executableIdentity = container.ExecutableIdentity;
            this.subTaskTemplates = container.SubTaskTemplates.ToList();
        }
    }

    public abstract class SubTaskTemplate
    {
        public SubTaskTemplate(LocalizedTemplateString text, Guid workflowVersion, string iconString, VariableMappingCollection startVariableMappings)
        {
            this.Text = text;
            this.WorkflowVersion = workflowVersion;
            this.IconString = iconString;
            this.StartVariableMappings = startVariableMappings;
        }

        public LocalizedTemplateString Text { get; private set; }

        public Guid WorkflowVersion { get; private set; }

        public string IconString { get; private set; }

        public VariableMappingCollection StartVariableMappings { get; private set; }

        public abstract Task<SubTask> Create(ITrinketSpace trinkets, string languageCode);

        public virtual IEnumerable<string> GetNamesOfUsedVariables()
        {
            foreach (var item in this.Text.GetNamesOfUsedVariables())
                yield return item;

            // If StartVariableMappings is null or GetCompiledMappingExpressions returns null, the
            // fallback is an empty sequence, so only the text's names are yielded.
            var namesOfUsedVariablesInStartVariableMappings = this.StartVariableMappings?.GetCompiledMappingExpressions()
                ?.SelectMany(expression => expression.FindAllValueSymbolsWithFunctions())
                ?? Enumerable.Empty<string>();

            foreach (var item in namesOfUsedVariablesInStartVariableMappings)
                yield return item;
        }

        /// <summary>
        /// A protected helper that lets derived templates pack the shared fields, with the workflow
        /// version stored as a string.
        /// </summary>
        protected PackedSubTaskTemplate Pack(PackingContext packingContext)
        {
            return new PackedSubTaskTemplate()
            {
                StartVariableMappings = Packer.PackMany(this.StartVariableMappings.Cast<ICanBePacked>(), packingContext),
                Text = packingContext.Pack(this.Text),
                WorkflowVersion = this.WorkflowVersion.ToString(),
                IconString = this.IconString,
            };
        }

        public SubTaskTemplate(PackedSubTaskTemplate packed, PackingContext context)
        {
            // The collection initializer calls Add once, passing the whole unpacked sequence as a
            // single argument.
            this.StartVariableMappings = new VariableMappingCollection()
            {
                Unpacker.UnpackMany<VariableMapping>(packed.StartVariableMappings, context),
            };
            this.Text = Unpacker.Unpack<LocalizedTemplateString>(packed.Text, context);
            this.WorkflowVersion = Guid.Parse(packed.WorkflowVersion);
            this.IconString = packed.IconString;
        }

        /// <summary>
        /// Takes the already-converted values straight from the container, and the context is not
        /// used here.
        /// </summary>
        protected SubTaskTemplate(SubTaskTemplateContainer parent, PackingContext context)
        {
            this.StartVariableMappings = parent.StartVariableMappings;
            this.Text = parent.Text;
            this.WorkflowVersion = parent.WorkflowVersion;
            this.IconString = parent.IconString;
        }
    }
}
