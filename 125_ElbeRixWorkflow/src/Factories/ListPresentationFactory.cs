/*
 * Turns a record-set variable into a ListPresentation control with one row per record. CreateAsync
 * resolves Source against the workflow trinkets, converts it to a RecordSetTrinket and resolves
 * the prompt. It then hands the set to GetRowsAsync. GetRowsAsync reads each record into a per-row
 * dictionary that maps field name to value. It resolves the row texts, link target and item style
 * against that dictionary instead of the workflow trinkets, and takes GroupText from the
 * GroupFieldId field. The other lifecycle overrides are empty.
 */
namespace ElbeRix.Workflow.Factories
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Connector.Data;

    using Flow.Common.Step.Controls;

    using Language;
    using Trinkets;
    using Variables;

    using field = System.String;

    public class ListPresentationFactory : ControlFactory
    {
        /// <summary>
        /// Must resolve to something TrinketConvert can turn into a RecordSetTrinket, because it
        /// supplies every row.
        /// </summary>
        public VariableUsage Source { get; set; }
        public MultilanguageString Prompt { get => this.prompt; set => this.prompt = value; }
        public MultilanguageString LargeText { get => this.largeText; set => this.largeText = value; }
        public MultilanguageString SmallText { get => this.smallText; set => this.smallText = value; }
        public VariableString ItemStyle { get => this.itemStyle; set => this.itemStyle = value; }
        public MultilanguageString HyperlinkTemplate { get => this.linkTemplate; set => this.linkTemplate = value; }
        /// <summary>
        /// Empty or null leaves GroupText empty on every row. Any other value must be one of the
        /// record set's field names.
        /// </summary>
        public field GroupFieldId { get; set; }

        #region Overrides of ControlFactory

        public override async Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        public override async Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null)
            {
                throw new ArgumentNullException(nameof(trinkets));
            }

            // The conversion happens before the control is built, so the record set is available
            // when GetRowsAsync produces the rows.
            var selector = TrinketConvert.Convert<RecordSetTrinket>(await this.Source.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false));

            // Only the prompt is resolved against the workflow trinkets. LargeText and SmallText
            // are resolved per row inside GetRowsAsync, not for the control itself.
            var control = new ListPresentation
            {
                Prompt = await this.Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false), GroupFieldId = this.GroupFieldId, Rows = (await this.GetRowsAsync(selector, trinkets, languageCodes).ConfigureAwait(false)).ToList()
            };

            return control;
        }

        public override async Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        public override async Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Gets <see cref="ListPresentation.ListPresentationRow"/>s for each <see cref="Trinket"/> row in <paramref name="set"/>.
        /// </summary>
        /// <param name="set">The <see cref="RecordSetTrinket"/> from which to retrieve rows.</param>
        /// <param name="trinkets">The <see cref="WorkflowTrinkets"/> (<see cref="IReadOnlyDictionary{TKey,TValue}"/>) containing all available trinkets.</param>
        /// <param name="languageCodes">All active language codes.</param>
        /// <returns>An <see cref="IEnumerable{T}"/>.</returns>
        private async Task<IEnumerable<ListPresentation.ListPresentationRow>> GetRowsAsync(RecordSetTrinket set, IReadOnlyDictionary<field, TrinketProxy> trinkets, List<string> languageCodes)
        {
            // The reader advances one record per Read call, and the loop ends when Read returns
            // false. A set with no records gives an empty list.
            var reader = set.GetReader();
            var rows = new List<ListPresentation.ListPresentationRow>();
            while (reader.Read())
            {
                // A fresh dictionary for each record, so templates see only that record's fields
                // and not the workflow's variables.
                var editTrinkets = new Dictionary<string, TrinketProxy>();
                for (var i = 0; i < reader.Trinkets.Count(); ++i)
                {
                    // Pairs values and field names by position. For example, fields Name and City
                    // with values Widget and Paris give the entries Name→Widget and City→Paris.
                    editTrinkets[set.Contract.FieldNames.ElementAt(i)] = new TrinketValue(reader.Trinkets.ElementAt(i));
                }

                // Each value is resolved with a null scheduler, so row templates resolve from the
                // row's own field values alone.
                rows.Add(
                    new ListPresentation.ListPresentationRow
                    {
                        SmallText = await this.SmallText.FirstOrEmpty(languageCodes).ResolveToStringAsync(editTrinkets, null).ConfigureAwait(false), LargeText = await this.LargeText.FirstOrEmpty(languageCodes).ResolveToStringAsync(editTrinkets, null).ConfigureAwait(false), HyperlinkTarget = await this.linkTemplate.FirstOrEmpty(languageCodes).ResolveToStringAsync(editTrinkets, null).ConfigureAwait(false), ItemStyle = await this.itemStyle.ResolveToStringAsync(editTrinkets, null).ConfigureAwait(false),
                        GroupText = !string.IsNullOrEmpty(this.GroupFieldId) ? ((TrinketValue)editTrinkets[this.GroupFieldId]).Trinket.ToString() : string.Empty
                    });
            }

            // Rows come back in reader order.
            return rows;
        }

        #endregion

        /// <summary>
        /// Each backing field starts out empty, so an unset template resolves against an empty
        /// MultilanguageString or VariableString rather than null.
        /// </summary>
        private MultilanguageString prompt = new MultilanguageString();
        private MultilanguageString largeText = new MultilanguageString();
        private MultilanguageString smallText = new MultilanguageString();
        private VariableString itemStyle = new VariableString();
        private MultilanguageString linkTemplate = new MultilanguageString();
    }
}
