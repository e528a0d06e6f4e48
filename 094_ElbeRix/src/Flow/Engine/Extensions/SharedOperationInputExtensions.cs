/*
 * Bridges SharedOperationInput to the engine's variable model. It describes the runtime type as a
 * variable named "OperationInput", or converts an instance to a trinket through EngineConverter.
 */
using ElbeRix.Flow.Communication.DC.VisualPlanning;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Extensions
{
   public static class SharedOperationInputExtensions
   {
      public static WorkflowVariable ToWorkflowVariable(this SharedOperationInput operationInput)
      {
         // The as cast yields null if the converter returns something other than a RecordVariable.
         // A null input throws at GetType.
         return EngineConverter.TypeToWorkflowVariable(operationInput.GetType(), "OperationInput") as RecordVariable;
      }

      public static Trinket ToTrinket(this SharedOperationInput operationInput, ITreasurer treasurer, ITableTrinketFactory tableFactory)
      {
         return EngineConverter.ObjectToTrinket(operationInput.GetType(), operationInput, treasurer, tableFactory);
      }
   }
}
