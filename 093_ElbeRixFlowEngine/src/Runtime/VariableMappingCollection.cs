/*
 * Holds the top-level mappings for a set of variables and turns them into task parameter templates
 * or into values evaluated against a trinket space. Each mapping's expression is compiled to a
 * FlowScriptExpression and cached by variable name in _compiledMappings. ToTrinketDictionaryAsync
 * and GetCompiledMappingExpressions then share that cache.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class VariableMappingCollection : IEnumerable<VariableMapping>
    {
        public List<VariableMapping> Mappings { get; set; }

        /// <summary>
        /// Keyed by VariableName only, so a mapping edited after its first compile, or a second
        /// mapping with the same name, reuses the expression already cached.
        /// </summary>
        private readonly Dictionary<string, FlowScriptExpression> _compiledMappings = new Dictionary<string, FlowScriptExpression>();

        public VariableMappingCollection()
        {
            this.Mappings = new List<VariableMapping>();
        }

        public VariableMappingCollection(IEnumerable<VariableMapping> mappings)
        {
            this.Mappings = new List<VariableMapping>(mappings);
        }

        public VariableMapping GetOrNewMapping(string name, WorkflowVariable.VariableType type)
        {
            // Same lookup rule as VariableMapping.GetOrNewMapping: exact case-sensitive name, and
            // the first match wins.
            return this.Mappings.FirstOrDefault(m => m.VariableName.Equals(name)) ?? this.NewMapping(name, type);
        }

        private VariableMapping NewMapping(string name, WorkflowVariable.VariableType type)
        {
            var newMapping = new VariableMapping()
            {
                VariableName = name,
                VariableType = type,
            };
            Mappings.Add(newMapping);
            return newMapping;
        }

        public IEnumerable<TaskParameterTemplate> ToTaskParameterTemplates()
        {
            // The braces make the whole generated expression one embedded expression inside the
            // template string, built with FlowScriptVersion.Orig.
            return this.Select(m => new TaskParameterTemplate(m.VariableName, new TemplateString("{" + m.ToExpression() + "}", FlowScriptVersion.Orig)));
        }

        public async Task<TrinketDictionary> ToTrinketDictionaryAsync(ITrinketSpace trinkets)
        {
            // The keys are the variable names, and each value comes from evaluating that mapping's
            // cached compiled expression against the given trinkets.
            return new TrinketDictionary(await this.ToDictionaryAsyncValue(m => m.VariableName, m => GetCompiledMappingExpression(m).Evaluate(trinkets)));
        }

        private FlowScriptExpression GetCompiledMappingExpression(VariableMapping mapping)
        {
            return _compiledMappings.GetOrAdd(mapping.VariableName, () => new FlowScriptExpression(mapping.ToExpression()));
        }

        public IEnumerable<FlowScriptExpression> GetCompiledMappingExpressions()
        {
            return this.Mappings.Select(GetCompiledMappingExpression);
        }

        /// <summary>
        /// Appends without checking names, so duplicates can exist, and lookups then find the first
        /// one.
        /// </summary>
        public void Add(IEnumerable<VariableMapping> variables)
        {
            foreach (var v in variables)
            {
                this.Mappings.Add(v);
            }
        }

        public IEnumerator<VariableMapping> GetEnumerator()
        {
            return this.Mappings.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Mappings.GetEnumerator();
        }

        public static VariableMappingCollection Empty()
        {
            return new VariableMappingCollection();
        }
    }
}
