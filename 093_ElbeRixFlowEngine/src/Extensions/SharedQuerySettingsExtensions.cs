/*
 * Converts query settings into engine form: either a record variable named QuerySettings that
 * describes their runtime type, or a trinket carrying their values. If the converter yields a
 * non-record variable, the as cast makes ToWorkflowVariable return null.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class SharedQuerySettingsExtensions
    {
        public static WorkflowVariable ToWorkflowVariable(this SharedQuerySettings querySettings)
        {
            return EngineConverter.TypeToWorkflowVariable(querySettings.GetType(), "QuerySettings") as RecordVariable;
        }

        public static ValueTask<Trinket> ToTrinketAsync(this SharedQuerySettings querySettings, ITreasurer treasurer, ITableTrinketFactory tableFactory)
        {
            return EngineConverter.ObjectToTrinketAsync(querySettings.GetType(), querySettings, treasurer, tableFactory);
        }
    }
}
