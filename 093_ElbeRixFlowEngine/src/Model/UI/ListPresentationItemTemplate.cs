/*
 * Describes a read-only list shown to the user and turns it into a runtime ListPresentationItem.
 * Create resolves Source to a table, has the ListRowTemplate build one non-selectable row per
 * table row, and resolves the prompt and the hide condition against the same trinket space. Pack
 * writes the packed form that the second constructor reads back.
 */
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class ListPresentationItemTemplate : InteractionItemTemplate, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// A freshly built template gets a new Guid as its identity, while the packed and container
        /// constructors hand their parent data to the base instead.
        /// </summary>
        public ListPresentationItemTemplate(LocalizedTemplateString prompt, ListRowTemplate rowTemplate, VariableUsage source) : base(Guid.NewGuid())
        {
            this.Prompt = prompt;
            this.Source = source;
            this.RowTemplate = rowTemplate;
        }

        public LocalizedTemplateString Prompt { get; }
        public ListRowTemplate RowTemplate { get;  }
        public VariableUsage Source { get;  }

        public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            // Source is resolved in the full trinket space and converted to a table before rows
            // are built. The outer trinkets are still passed on, so row templates can also read
            // variables outside the table.
            var scopedTrinkets = await (await this.Source.ResolveTrinket(trinkets)).ConvertToTableTrinketAsync();
            IReadOnlyCollection<NonSelectableListRow> rows = await this.RowTemplate.CreateListRows(scopedTrinkets, trinkets, languageCode);
            string prompt = await this.Prompt.ResolveToString(trinkets, languageCode);
            return new ListPresentationItem(this, prompt, rows, await ConditionToHideTemplate.IsTruthy(trinkets));
        }

        /// <summary>
        /// Names are yielded lazily in this order and are not deduplicated. Source and RowTemplate
        /// are null-checked, but Prompt is enumerated without a check.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            foreach (string item in ConditionToHideTemplate.GetNamesOfUsedVariables())
            {
                yield return item;
            }
            foreach (string item in this.Prompt.GetNamesOfUsedVariables())
            {
                yield return item;
            }
            if (!string.IsNullOrEmpty(this.Source?.RootName))
            {
                yield return this.Source.RootName;
            }
            if(this.RowTemplate != null)
            {
                foreach (string item in this.RowTemplate.GetNamesOfUsedVariables())
                {
                    yield return item;
                }
            }
        }

        public PackingContainer Pack(PackingContext context)
        {
            // WithParent attaches the base class's packed data, which the packed constructor
            // passes back through packed.Parent. Source is stored as a type-and-path string that
            // VariableUsage.ParseWithType reads back.
            var packed = new PackedListPresentationItemTemplate
            {
                RowTemplate = context.Pack(this.RowTemplate),
                Source = this.Source.ToTypeAndPathString(),
                Prompt = context.Pack(this.Prompt)
            }
                .WithParent(base.Pack(context));
            return packed;
        }

        public ListPresentationItemTemplate(PackedListPresentationItemTemplate packed, PackingContext context)
            : base(packed.Parent)
        {
            this.Prompt = packed.Prompt.Unpack<LocalizedTemplateString>(context);
            this.RowTemplate = packed.RowTemplate.Unpack<ListRowTemplate>(context);
            this.Source = VariableUsage.ParseWithType(packed.Source);
        }

        internal ListPresentationItemTemplate(ListPresentationItemTemplateContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            this.Prompt = container.Prompt;
            this.RowTemplate = container.RowTemplate;
            this.Source = container.Source;
        }
    }
}
