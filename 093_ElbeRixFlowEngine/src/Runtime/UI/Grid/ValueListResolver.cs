/*
 * Turns a value list column template into a ValueList. It evaluates the template's row source
 * expression to a table, then reads that table row by row and evaluates the display text and key
 * expressions for each row. Those expressions run against a trinket space bound to the open reader
 * and layered over the caller's space.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    internal class ValueListResolver : IResolver<ValueList>
    {
        private readonly TemplateStringResolver _templateStringResolver;
        private readonly Model.UI.Grid.ValueListColumnTemplate _columnTemplate;
        
        public ValueListResolver(Model.UI.Grid.ValueListColumnTemplate template)
        {
            _templateStringResolver = new TemplateStringResolver(template.RowSourceExpression);
            _columnTemplate = template;
        }

        public IEnumerable<string> RequiredSymbols(ITrinketSpace space)
        {
            return _templateStringResolver.RequiredSymbols(space);
        }

        public async ValueTask<ValueList> Resolve(ITrinketSpace trinketSpace)
        {
            var sourceTrinket = await _templateStringResolver.Resolve(trinketSpace);
            var sourceTable = await TrinketConvert.ConvertToTableTrinketAsync(sourceTrinket);
            // The table's row shape yields the empty record used when nothing is selected; it is
            // null if the empty trinket is not a RecordTrinket.
            var emptySourceVariable = await ((Model.Variables.TableVariable) await sourceTable.ToVariable("_"))
                .ToRowVariable(null)
                .ToEmptyTrinket();
            var emptyRecord = emptySourceVariable as RecordTrinket;

            using var reader = await sourceTable.GetReader();
            // The display and key lambdas ignore their record argument and read from this space,
            // which follows the reader's current row, so they must run while each record is being
            // read. The list is fully built before the using statement disposes the reader.
            var space = reader.ToRowTrinketSpace(sourceTable.FieldNames, trinketSpace);

            return await ValueList.FromEnumerable(
                reader.ToRecordTrinkets(sourceTable.FieldNames),
                r => r,
                async r => await _columnTemplate.RowTextExpression.ResolveToString(space),
                async (r, i) => _columnTemplate.KeyExpressionOrNull != null
                    ? await _columnTemplate.KeyExpressionOrNull.ResolveToString(space)
                    : i.ToString(),
                emptyRecord);
        }
    }
}
