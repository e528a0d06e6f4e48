/*
 * Builds a grid of selectable image cells from the rows of a table variable. Create resolves the
 * prompt once. CreateCells then reads the table and, for each row, resolves a caption, an image
 * source and a default-selection flag against that row. The hide condition is evaluated on its
 * own, and all results go into an ImageSelectionItem together with the template itself. The
 * template can be rebuilt from a packed form, layered under the input and base item data through
 * its parent chain, or from a type-converter container.
 */
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI {
    public class ImageSelectionItemTemplate : InputInteractionItemTemplate, ICanBePacked, ITypeConvertable {
        /// <summary>
        /// Variable usage that must resolve to a TableTrinket; each of its rows becomes one cell.
        /// </summary>
        private readonly VariableUsage source;
        private readonly LocalizedTemplateString itemTextTemplate;
        private readonly TemplateString imageSourceTemplate;

        private readonly bool multiselect;
        /// <summary>
        /// Evaluated once per row; a truthy result marks that cell as initially selected.
        /// </summary>
        private readonly TemplateString defaultSelectionExpression;
        private readonly LocalizedTemplateString prompt;

        /// <summary>
        /// Chains to the base constructor that assigns a fresh Guid, so each template built this
        /// way gets its own identity.
        /// </summary>
        public ImageSelectionItemTemplate(string outputVariableName, VariableUsage source, LocalizedTemplateString itemTextTemplate, TemplateString imageSourceTemplate,
            bool multiselect, TemplateString defaultSelectionExpression, LocalizedTemplateString prompt, ReloadMergeStrategy reloadMergeStrategy) : base(outputVariableName, reloadMergeStrategy) {

            this.source = source;

            this.itemTextTemplate = itemTextTemplate;
            this.imageSourceTemplate = imageSourceTemplate;

            this.multiselect = multiselect;
            this.defaultSelectionExpression = defaultSelectionExpression;
            this.prompt = prompt;
        }

        public VariableUsage Source => source;

        public bool MultiSelect => multiselect;

        public LocalizedTemplateString ItemTextTemplate => itemTextTemplate;

        public TemplateString ImageSourceTemplate => imageSourceTemplate;

        public TemplateString DefaultSelectionExpression => defaultSelectionExpression;
        
        public LocalizedTemplateString Prompt => prompt;

        public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat) {
            var localizedPrompt = await prompt.ResolveToString(trinkets, languageCode);

            var items = await CreateCells(trinkets, languageCode);;
            var hidden = await ConditionToHideTemplate.IsTruthy(trinkets);

            return new ImageSelectionItem(this, localizedPrompt, items, hidden, habitat);
        }

        /// <summary>
        /// Cells come back in table order with an index equal to the row position, so three rows
        /// give indices 0, 1 and 2; an empty table yields an empty list.
        /// </summary>
        internal async Task<IEnumerable<ImageSelectionItemCell>> CreateCells(ITrinketSpace trinkets, string languageCode) {
            var output = new List<ImageSelectionItemCell>();

            TableTrinket table = await source.ResolveTrinket<TableTrinket>(trinkets);

            int index = 0;

            // The reader is disposed when the method returns, including when a template resolution
            // throws partway through the loop.
            using var reader = await table.GetReader();
            // The row space is built once over the outer trinkets, and each template in the loop
            // is resolved against it after a Read, so per-row values come from the reader's
            // current position.
            var space = reader.ToRowTrinketSpace(table.FieldNames, trinkets);
            
            while(await reader.Read()) {
                var textForButton = await itemTextTemplate.ResolveToString(space, languageCode);
                var imageSource = await imageSourceTemplate.ResolveToString(space);
                var defaultSelection = await defaultSelectionExpression.IsTruthy(space);
                output.Add(new ImageSelectionItemCell(textForButton, imageSource, defaultSelection, index++));
            }
            
            return output;
        }
        
        public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Yields names in a fixed order without removing duplicates, so a variable used by both
        /// the prompt and the caption appears twice.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() {
            foreach (string s in ConditionToHideTemplate.GetNamesOfUsedVariables())
                yield return s;

            foreach(string s in Prompt.GetNamesOfUsedVariables())
                yield return s;

            foreach (string s in ItemTextTemplate.GetNamesOfUsedVariables())
                yield return s;

            foreach (string s in ImageSourceTemplate.GetNamesOfUsedVariables())
                yield return s;

            foreach (string s in DefaultSelectionExpression.GetNamesOfUsedVariables())
                yield return s;

            // The source is null-checked and adds its root name only when that name is non-empty.
            if (!String.IsNullOrEmpty(source?.RootName))
                yield return source.RootName;
        }

		/// <summary>
		/// Packs this type's own fields, then attaches the input-item packed data as parent, which
		/// in turn carries the base item data; the packed constructor reads the same chain back
		/// through packed.Parent.
		/// </summary>
		PackingContainer ICanBePacked.Pack(PackingContext context)
            => new PackedImageSelectionItemTemplate {
                    Source = source.ToTypeAndPathString(),
                    DefaultSelectionExpression = Monads.IfNotNull(defaultSelectionExpression, e => e.ToString()),
                    ItemImageTemplate = Monads.IfNotNull(imageSourceTemplate, t => t.ToString()),
                    ItemTextTemplate = context.Pack(itemTextTemplate),

                    Multiselect = multiselect,
                    Prompt = context.Pack(prompt),
                }.WithParent(Pack(context));

        public ImageSelectionItemTemplate(PackedImageSelectionItemTemplate packed, PackingContext context) : base(packed.Parent, context) {
            source = VariableUsage.ParseWithType(packed.Source);
            // A missing expression or image template is replaced by an empty string before
            // parsing, so both fields are non-null and the per-row calls in CreateCells have an
            // object to evaluate.
            defaultSelectionExpression = TemplateString.Parse(packed.DefaultSelectionExpression ?? "");
            imageSourceTemplate = TemplateString.Parse(packed.ItemImageTemplate ?? "");
            itemTextTemplate = context.Unpack<LocalizedTemplateString>(packed.ItemTextTemplate);
            multiselect = packed.Multiselect;
            prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
        }

        public ImageSelectionItemTemplate(ImageSelectionItemTemplateContainer templateContainer, PackingContext context) : base(templateContainer.Parent, context) {
            source = templateContainer.Source;
            defaultSelectionExpression = templateContainer.DefaultSelectionExpression ?? "";
            imageSourceTemplate = templateContainer.ImageSourceTemplate ?? "";
            itemTextTemplate = templateContainer.ItemTextTemplate;
            multiselect = templateContainer.MultiSelect;
            prompt = templateContainer.Prompt;
        }
    }
}
