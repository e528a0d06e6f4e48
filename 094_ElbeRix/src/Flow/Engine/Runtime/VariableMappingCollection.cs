/*
 * Holds the top-level variable mappings and turns them into task parameter templates. It can also
 * evaluate each mapping's expression against a trinket space to build a dictionary of trinkets
 * keyed by variable name.
 */
using System.Linq;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Model.Variables;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Machine;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class VariableMappingCollection : IEnumerable<VariableMapping>
    {
        public System.Collections.Generic.List<VariableMapping> Mappings { get; set; }

        public VariableMappingCollection()
        {
            Mappings = new System.Collections.Generic.List<VariableMapping>();
        }

        public VariableMappingCollection(IEnumerable<VariableMapping> mappings)
        {
            Mappings = new List<VariableMapping>(mappings);
        }

        /// <summary>
        /// Same find-or-append rule as VariableMapping.GetOrNewMapping, applied to the top-level
        /// list.
        /// </summary>
        public VariableMapping GetOrNewMapping(string name, WorkflowVariable.VariableType type)
        {
            return Mappings.FirstOrDefault(m => m.VariableName.Equals(name)) ?? NewMapping(name, type);
        }

        private VariableMapping NewMapping(string name, WorkflowVariable.VariableType type)
        {
            VariableMapping mapping = new VariableMapping { VariableName = name, VariableType = type };
            Mappings.Add(mapping);
            return mapping;
        }

        public IEnumerable<TaskParameterTemplate> ToTaskParameterTemplates()
        {
            // Each expression is wrapped in braces so the template holds it as one embedded
            // expression, e.g. x + 1 becomes {x + 1}.
            return this.Select(m => new TaskParameterTemplate(m.VariableName, new Text.TemplateString("{" + m.ToExpression() + "}")));
        }

        public TrinketDictionary ToTrinketDictionary(ITrinketSpace trinkets)
        {
            // Expressions are evaluated right away, in list order; two mappings with the same name
            // make ToDictionary throw.
            return new TrinketDictionary(this.ToDictionary(m => m.VariableName,
                m => new FlowScriptExpression(m.ToExpression()).Evaluate(trinkets)));
        }

        /// <summary>
        /// Appends without checking for names already present.
        /// </summary>
        public void Add(IEnumerable<VariableMapping> variables)
        {
            foreach (VariableMapping variable in variables)
            {
                Mappings.Add(variable);
            }
        }

        public IEnumerator<VariableMapping> GetEnumerator()
        {
            return Mappings.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Mappings.GetEnumerator();
        }

        /// <summary>
        /// Returns a new, separate instance on every call.
        /// </summary>
        public static VariableMappingCollection Empty()
        {
            return new VariableMappingCollection();
        }
    }
}
