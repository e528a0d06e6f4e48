/*
 * Resolves each public property of a workflow against a trinket space and collects the results by
 * property name into a new TrinketDictionary, using StringTrinket.Empty wherever a property
 * resolves to null.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Extensions;

namespace ElbeRix.Flow.Engine.Runtime
{
    public static class WorkflowExtensions
    {
        public static async Task<ITrinketSpace> ResolvePublicProperties(this Workflow workflow, ITrinketSpace trinkets)
        {
            return new TrinketDictionary(
                await workflow.PublicProperties.ToDictionaryAsyncValue(
                    p => p.Name,
                    async p => await p.VariableUsage.ResolveTrinketOrNull(trinkets) ?? Data.StringTrinket.Empty));
        }
    }
}
