/*
 * Bridges SharedQuerySettings to the engine's variable model. It describes the runtime type as a
 * variable named "QuerySettings", or converts an instance to a trinket, and
 * StartParametersCollection uses the first form.
 */
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Extensions
{
   public static class SharedQuerySettingsExtensions
   {

      public static WorkflowVariable ToWorkflowVariable(this SharedQuerySettings querySettings)
      {
         // The as cast gives null for any non-record result.
         return EngineConverter.TypeToWorkflowVariable(querySettings.GetType(), "QuerySettings") as RecordVariable;
      }

      public static Trinket ToTrinket(this SharedQuerySettings querySettings, ITreasurer treasurer, ITableTrinketFactory tableFactory)
      {
         return EngineConverter.ObjectToTrinket(querySettings.GetType(), querySettings, treasurer, tableFactory);
      }
   }
}
