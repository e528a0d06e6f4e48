/*
 * Describes a camera input step in a workflow's UI. At run time Create resolves the localized
 * prompt and the hide condition against the current trinket space, then builds a CameraInputItem
 * that keeps a reference back to this template. Its output is one SimpleVariable named by
 * OutputVariableName. The prompt is stored with the base class's data when the template is packed
 * or built from a type-conversion container.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class CameraInputItemTemplate : InputInteractionItemTemplate, ICanBePacked, ITypeConvertable
    {
        public CameraInputItemTemplate(string outputVariableName, LocalizedTemplateString prompt, ReloadMergeStrategy reloadMergeStrategy) : base(outputVariableName, reloadMergeStrategy)
        {
            // A null prompt becomes LocalizedTemplateString.Empty, so Create and
            // GetNamesOfUsedVariables can call into Prompt without null checks.
            Prompt = prompt ?? LocalizedTemplateString.Empty;
        }

        public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            var prompt = await Prompt.ResolveToString(trinkets, languageCode);
            bool hide = await ConditionToHideTemplate.IsTruthy(trinkets);
            return new CameraInputItem(this, prompt, hide, habitat);
        }

        public LocalizedTemplateString Prompt { get; private set; }

        public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
        {
            // The input collection is ignored; the result is always a plain variable with the
            // template's output name.
            return new SimpleVariable(OutputVariableName);
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            // Names from the hide condition come first and then those from the prompt; duplicates
            // are not removed.
            foreach (var variableName in ConditionToHideTemplate.GetNamesOfUsedVariables())
            {
                yield return variableName;
            }

            foreach (var variableName in Prompt.GetNamesOfUsedVariables())
            {
                yield return variableName;
            }
        }

        #region Serialization and TypeConversion
        public CameraInputItemTemplate(CameraInputItemTemplateContainer container, PackingContext context) : base(container.Parent, context)
        {
            Prompt = container.Prompt ?? LocalizedTemplateString.Empty;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // The base class's packed data becomes the parent, which the unpacking constructor
            // reads back through packed.Parent.
            return new PackedCameraInputItemTemplate()
            {
                Prompt = packingContext.Pack(Prompt)
            }.WithParent(base.Pack(packingContext));
        }

        private CameraInputItemTemplate(PackedCameraInputItemTemplate packed, PackingContext context) : base(packed.Parent, context)
        {
            Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
        }

        /// <summary>
        /// Static entry point to the private unpacking constructor.
        /// </summary>
        public static CameraInputItemTemplate Unpack(PackedCameraInputItemTemplate packed, PackingContext context)
        {
            return new CameraInputItemTemplate(packed, context);
        }
        #endregion
    }
}
