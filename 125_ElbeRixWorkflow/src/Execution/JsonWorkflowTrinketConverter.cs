/*
 * Serializes WorkflowTrinkets for Json.NET by first copying it into plain temporary classes,
 * turning each node's trinket dictionary and the history dictionary into lists of key/value
 * objects next to the current execution info and the executed steps. Reading runs the other way:
 * it deserializes the temporary shape and rebuilds the dictionaries with ToDictionary. WriteJson
 * and ReadJson must therefore agree on these temporary classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ElbeRix.Workflow.Trinkets;

namespace ElbeRix.Workflow.Execution
{
	public class JsonWorkflowTrinketConverter : JsonConverter
    {
        /// <summary>
        /// This class shadows System.Collections.Generic.KeyValuePair inside the converter, so
        /// every KeyValuePair named here means this class, with settable Key and Value properties.
        /// </summary>
        public class KeyValuePair<E, T>
        {
            public E Key { get; set; }
            public T Value { get; set; }

            public KeyValuePair(E key, T value)
            {
                this.Key = key;
                this.Value = value;
            }
        }

        public static List<KeyValuePair<T, E>> ToList<T, E>(IDictionary<T, E> dict)
        {
            return dict.Select(x => new KeyValuePair<T, E>(x.Key, x.Value)).ToList();
        }

        public class WorkflowTrinketsTemp
        {
            public WorkflowTrinketsHistoryTemp JsonTrinketsHistory;
            public List<WorkflowExecutedStepInfo> JsonExecutedSteps;
            public List<WorkflowExecutionNodeTemp> JsonNodes;
            public WorkflowExecutionInfo JsonCurrentExecution;            
        }

        public class WorkflowExecutionNodeTemp
        {
            public List<KeyValuePair<string, TrinketProxy>> TempTrinkets { get; set; }
            public int StartStepIndex { get; set; }
            public int EndStepIndex { get; set; }
        }

        public class WorkflowTrinketsHistoryTemp
        {
            public List<KeyValuePair<string, TrinketProxy>> TempHistory { get; set; }
        }

        public override bool CanConvert(Type objectType)
        {
            // IsAssignableFrom accepts WorkflowTrinkets itself and every type it can be assigned
            // to, including its base types and object.
            return objectType.IsAssignableFrom(typeof (WorkflowTrinkets));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            var trink = (WorkflowTrinkets)value;
            // Each node keeps only its step index range and its trinkets, and list order is kept,
            // so ReadJson rebuilds the nodes in the same order.
            var nodesTmp = trink.Nodes.ToList().Select(node => new WorkflowExecutionNodeTemp() { StartStepIndex = node.StartStepIndex, EndStepIndex = node.EndStepIndex, TempTrinkets = ToList(node.Trinkets) }).ToList();
            var historyTmp = new WorkflowTrinketsHistoryTemp() { TempHistory = ToList(trink.JsonTrinketsHistory.JsonHistory) };
            var tempValue = new WorkflowTrinketsTemp() { JsonCurrentExecution = trink.CurrentExecution, JsonTrinketsHistory = historyTmp, JsonExecutedSteps = trink.ExecutedSteps, JsonNodes = nodesTmp };            

            serializer.Serialize(writer, tempValue);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            // A duplicate key in a stored trinket list makes ToDictionary throw, and a missing
            // nodes list or history list leaves a null that fails on Select or ToDictionary.
            var jsonTmp = serializer.Deserialize<WorkflowTrinketsTemp>(reader);                        
            var nodes = jsonTmp.JsonNodes.Select(nodeTemp => new WorkflowExecutionNode() { StartStepIndex = nodeTemp.StartStepIndex, EndStepIndex = nodeTemp.EndStepIndex, Trinkets = nodeTemp.TempTrinkets.ToDictionary(x => x.Key, x => x.Value) }).ToList();
            var history = new WorkflowTrinketsHistory() { JsonHistory = jsonTmp.JsonTrinketsHistory.TempHistory.ToDictionary(x => x.Key, x => x.Value) };

            // existingValue is ignored, so every call returns a new WorkflowTrinkets.
            return new WorkflowTrinkets() { JsonCurrentExecution = jsonTmp.JsonCurrentExecution, JsonTrinketsHistory = history, JsonExecutedSteps = jsonTmp.JsonExecutedSteps, JsonNodes = nodes };
        }
    }
}
