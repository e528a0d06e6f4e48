/*
 * Holds the serializable configuration that turns each record of a record set into a potential
 * workflow execution by copying chosen record fields into named start parameters.
 * CreatePotentialExecutions resolves each mapping's field name to a column index once, then reads
 * the record set and yields one PotentialExecution per record with a trinket collection keyed by
 * start parameter name. The file also holds a public variable definition and an exception type
 * that carries string details and grouped trinket values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Connector.Data;

namespace ElbeRix.Workflow
{
    [Serializable]
    public class PotentialExecution
    {
        public PotentialExecution()
        {
        }

        public WorkflowTrinkets Trinkets { get; set; }
    }

    [Serializable]
    public class PotentialExecutionConfiguration
    {
        public PotentialExecutionConfiguration()
        {
        }

        [Serializable]
        public  class Mapping
        {
            public string FromRecordFieldName { get; set; }
            public string ToStartParameterName { get; set; }
        }
        public string RecordSetVariableName { get; set; }
        public Language.MultilanguageString ListName { get; set; }
        public Language.MultilanguageString ListItemLargeText { get; set; }
        public Language.MultilanguageString ListItemSmallText { get; set; }
        // ------ maps by record field name
        public List<Mapping> Mappings { get; set; }

        /// <summary>
        /// Lazy iterator: nothing runs until the result is enumerated, and the reader is disposed
        /// when enumeration ends or the enumerator is disposed. With fields [Id, Name, City] and
        /// one mapping Name → customer, map is {customer: 1}, and each record yields {customer:
        /// that record's value at index 1}.
        /// </summary>
        public IEnumerable<PotentialExecution> CreatePotentialExecutions(RecordSetTrinket recordSet)
        {
            var recordSetFields = recordSet.Contract.FieldNames.ToList();

            // make a dictionary of startparameter name -> record trinket index
            var map = Mappings.ToDictionary(
                m => m.ToStartParameterName,
                m => recordSetFields.IndexOf(m.FromRecordFieldName));
            using (var reader = recordSet.GetReader())
            {
                while (reader.Read())
                {
                    yield return new PotentialExecution
                    {
                        Trinkets = new WorkflowTrinkets(map.ToDictionary(
                            m => m.Key,
                            m => reader.Trinkets.ElementAt(m.Value))),
                    };
                }
            }
        }
    }


    [Serializable]
    public class PublicVariableDefinition
    {
        public PublicVariableDefinition()
        {
        }
        public Variables.VariableUsage Source { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Both constructors create empty Details and Trinkets dictionaries, so callers can add entries
    /// without a null check unless a property is set to null.
    /// </summary>
    public class WorkflowExecutionException : Exception
    {
        public WorkflowExecutionException()
        {
            this.Details = new Dictionary<string, string>();
            this.Trinkets = new Dictionary<string, IDictionary<string, string>>();
        }

        public WorkflowExecutionException(string message, Exception innerException) : base(message, innerException)
        {
            Details = new Dictionary<string, string>();
            this.Trinkets = new Dictionary<string, IDictionary<string, string>>();
        }

        public IDictionary<string, string> Details { get; set; }

        public Dictionary<string, IDictionary<string, string>> Trinkets { get; set; }
    }
}
