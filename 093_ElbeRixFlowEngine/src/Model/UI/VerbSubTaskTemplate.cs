/*
 * Describes a sub-task tied to a workflow version whose results are exposed as a table variable.
 * It adds to SubTaskTemplate a multiple-invoke flag, localized pill texts, an output variable name
 * and the output variable set. It can be built directly, from a packed form or from a JSON
 * converter container. Pack and the packed constructor are an inverse pair, and Pack nests the
 * base class's packed form as the parent. Create turns the template into a runtime VerbSubTask for
 * one language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class VerbSubTaskTemplate : SubTaskTemplate, ICanBePacked, ITypeConvertable
    {
        public VerbSubTaskTemplate(LocalizedTemplateString text, Guid workflowVersion, string outputVariableName, WorkflowVariableCollection workflowOutputVariables, string iconString, bool allowMultipleInvokes, VariableMappingCollection startVariableMappings, IEnumerable<LocalizedTemplateString> pills)
            : base(text, workflowVersion, iconString, startVariableMappings)
        {
            this.OutputVariableName = outputVariableName;
            this.WorkflowOutputVariables = workflowOutputVariables;
            this.AllowMultipleInvokes = allowMultipleInvokes;
            this.Pills = pills;
        }

        public bool AllowMultipleInvokes { get; private set; }

        public IEnumerable<LocalizedTemplateString> Pills { get; private set; }

        public string OutputVariableName { get; private set; }

        public WorkflowVariableCollection WorkflowOutputVariables { get; private set; }

        /// <summary>
        /// The input collection is not used; the result is a new TableVariable named by
        /// OutputVariableName and built from WorkflowOutputVariables.
        /// </summary>
        public WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
        {
            return new TableVariable(this.OutputVariableName, this.WorkflowOutputVariables);
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            foreach (string name in base.GetNamesOfUsedVariables())
                yield return name;

            // Names from the base template come first, then those used by each pill; when Pills is
            // null, no extra names are yielded.
            foreach (string name in this.Pills?.SelectMany(p => p.GetNamesOfUsedVariables()) ?? Enumerable.Empty<string>())
                yield return name;
        }

        public override async Task<SubTask> Create(ITrinketSpace trinkets, string languageCode)
        {
            // Only the main text is resolved against the trinket space; the pills are passed
            // through GetTranslationOrDefault for the same language instead.
            string text = await this.Text.ResolveToString(trinkets, languageCode);

            return await VerbSubTask.Create(
                text,
                this.IconString,
                this.WorkflowVersion,
                this.AllowMultipleInvokes,
                this.Pills.Select(p => p.GetTranslationOrDefault(languageCode)),
                this.WorkflowOutputVariables,
                this.OutputVariableName,
                this.StartVariableMappings);
        }

        #region Packing/unpacking

        public PackingContainer Pack(PackingContext packingContext)
        {
            return (new PackedVerbSubTaskTemplate {
                AllowMultipleInvokes = this.AllowMultipleInvokes,
                OutputVariableName = this.OutputVariableName,
                WorkflowOutputVariables = VariableSchema.Create(this.WorkflowOutputVariables),
                Pills = Packer.PackMany(this.Pills.Cast<ICanBePacked>(), packingContext)
            }).WithParent(base.Pack(packingContext));
        }

        public VerbSubTaskTemplate(PackedVerbSubTaskTemplate packed, PackingContext context)
            : base(packed.Parent, context)
        {
            this.AllowMultipleInvokes = packed.AllowMultipleInvokes;
            // A payload without an output variable name gets a fresh short GUID, so two such
            // unpackings produce different names.
            this.OutputVariableName = packed.OutputVariableName != null ? packed.OutputVariableName.Value : Guid.NewGuid().ToShortGuid();
            this.WorkflowOutputVariables = packed.WorkflowOutputVariables != null ? new WorkflowVariableCollection(VariableSchema.Parse(packed.WorkflowOutputVariables)) : WorkflowVariableCollection.Empty();
            // Missing pills become an empty list, so Create and Pack have a sequence to enumerate.
            this.Pills = packed.Pills == null ? new List<LocalizedTemplateString>() : Unpacker.UnpackMany<LocalizedTemplateString>(packed.Pills, context);
        }

        internal VerbSubTaskTemplate(Model.UI.TypeConverters.Containers.VerbSubTaskTemplateContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            AllowMultipleInvokes = container.AllowMultipleInvokes;
            // The container's values are taken as they are, with none of the defaults that the
            // packed constructor supplies.
            OutputVariableName = container.OutputVariableName;
            WorkflowOutputVariables = container.WorkflowOutputVariables;
            Pills = container.Pills;
        }

        #endregion
    }
}
