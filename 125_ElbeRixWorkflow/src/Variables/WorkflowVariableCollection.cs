/*
 * Holds workflow variables keyed by name and answers whether a variable path or reference can be
 * resolved against them. Union and Intersect combine several collections. Union keeps one variable
 * per name, and later collections win. Intersect keeps only names that have the same kind in every
 * collection, narrows record and record-set members to those all of them share, and merges
 * variable sources. Each collection also carries a DesignerPrivateValues set of strings, which
 * Union unites and Intersect intersects. Lookups by kind go through GetVariableOrNull and then a
 * type test or cast.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using ElbeRix.Common;

namespace ElbeRix.Workflow.Variables
{
    public class WorkflowVariableCollection : IEnumerable<WorkflowVariable>
    {
        private readonly Dictionary<string, WorkflowVariable> variables;

        public WorkflowVariableCollection(System.Collections.Generic.IEnumerable<WorkflowVariable> variables)
        {
            // ToDictionary throws if two variables share a name, so callers that merge collections
            // must remove repeated names first, as Union does.
            this.variables = variables.ToDictionary(x => x.Name, x => x);
            this.DesignerPrivateValues = new HashSet<string>();
        }

        public WorkflowVariableCollection()
            : this(Enumerable.Empty<WorkflowVariable>())
        {
        }

        public WorkflowVariableCollection(WorkflowVariable variable)
            : this(new[] { variable })
        {
        }

        public WorkflowVariableCollection(IEnumerable<string> simpleVariables)
            : this(simpleVariables.Select(v => new SimpleVariable(v)).Cast<WorkflowVariable>())
        {
        }

        public WorkflowVariableCollection(string simpleVariable)
            : this(new SimpleVariable(simpleVariable))
        {
        }

        /// <summary>
        /// Builds a new instance on each read, so adding to one result never changes another.
        /// </summary>
        public static WorkflowVariableCollection Empty { get { return new WorkflowVariableCollection(); } }

        // All variable collections are unioned together, variables with the same name are filtered out (last in wins)
        public static WorkflowVariableCollection Union(IEnumerable<WorkflowVariableCollection> variableCollections)
        {
            // Materialized once because the list is walked twice: once for the variables and once
            // for DesignerPrivateValues.
            var list = variableCollections.ToList();
            // Reversing puts the variables of later collections first, which the last-wins rule
            // depends on. Removing repeated names also keeps the constructor's ToDictionary from
            // throwing.
            var col = new WorkflowVariableCollection(
                list
                    .AsEnumerable()
                    .Reverse() // Last task variable collection wins
                    .SelectMany(vc => vc)
                    .Distinct(v => v.Name));

            // DesignerPrivateValues are united over all inputs, whichever collection supplied the
            // winning variable for a name.
            foreach (var vc in list)
            {
                col.DesignerPrivateValues.UnionWith(vc.DesignerPrivateValues);
            }

            return col;
        }

        // All variable collections are intersected together
        public static WorkflowVariableCollection Intersect(IEnumerable<WorkflowVariableCollection> variableCollections)
        {
            if (!variableCollections.Any())
            {
                return Empty;
            }

            // With one collection, the result is a copy through the enumerable constructor, and its
            // DesignerPrivateValues are copied from the input.
            if (variableCollections.Count() == 1)
            {
                var only = variableCollections.First();
                var single = new WorkflowVariableCollection(only);
                single.DesignerPrivateValues.UnionWith(only.DesignerPrivateValues);
                return single;
            }

            var variableCollections2 = variableCollections.ToList();

            // Names present in every collection. Example: if A holds x and r and B holds r, x and
            // y, this yields x and r, and y is dropped.
            var intersection = variableCollections2.SelectMany(vc => vc.variables.Keys)
                .Distinct()
                .Where(v => variableCollections2.All(vc => vc.ContainsVariable(v)))
                .ToList();

            // A name survives here only if it is a simple variable in every collection. A name
            // that is simple in one collection and a record in another drops out of all three
            // lists, so it is absent from the result.
            var simpleVariables = intersection
                .Where(v => variableCollections2.All(vc => vc.ContainsSimpleVariable(v)))
                .Select(v => IntersectSimpleVariables(variableCollections2.Select(vc => vc.GetSimpleVariable(v))))
                .Cast<WorkflowVariable>()
                .ToList();

            // Example: record r with fields a and b in one collection and fields b and c in
            // another becomes r with only field b, and its sources are united from both.
            var recordVariables = intersection
                .Where(v => variableCollections2.All(vc => vc.ContainsRecordVariable(v)))
                .Select(v => IntersectRecordFields(variableCollections2.Select(vc => vc.GetRecordVariable(v))))
                .Cast<WorkflowVariable>()
                .ToList();

            var recordSetVariables = intersection
                .Where(v => variableCollections2.All(vc => vc.ContainsRecordSetVariable(v)))
                .Select(v => IntersectRecordSetFields(variableCollections2.Select(vc => vc.GetRecordSetVariable(v))))
                .Cast<WorkflowVariable>()
                .ToList();

            // The three lists hold different names, since each name has a single kind per
            // collection, so the constructor never meets a duplicate.
            var col = new WorkflowVariableCollection(Enumerable.Empty<WorkflowVariable>().Concat(recordVariables).Concat(recordSetVariables).Concat(simpleVariables));
            
            if (variableCollections2.Any())
            {
                // Seeded from the first collection and narrowed by each of the others, so only
                // values present in every input remain.
                col.DesignerPrivateValues.UnionWith(variableCollections2.First().DesignerPrivateValues);
                foreach (var vc in variableCollections2.Skip(1))
                {
                    col.DesignerPrivateValues.IntersectWith(vc.DesignerPrivateValues);
                }
            }
            
            return col;
        }

        public WorkflowVariableCollection Intersect(WorkflowVariableCollection other)
        {
            return Intersect(new[] {this, other});
        }

        public WorkflowVariableCollection Union(WorkflowVariableCollection other)
        {
            return Union(new[] { this, other });
        }

        /// <summary>
        /// Set in the constructor and never replaced; callers change the set in place, as Union and
        /// Intersect do.
        /// </summary>
        public HashSet<string> DesignerPrivateValues
        {
            get;
            private set;
        }

        /// <summary>
        /// Each simple variable gives one value reference, and each record gives the references
        /// returned by its ToValueReferences; record sets give none.
        /// </summary>
        public IEnumerable<WorkflowVariableReference> GetPossibleValueReferences()
        {
            return 
                this.OfType<SimpleVariable>().Select(v => v.ToValueReference()).Cast<WorkflowVariableReference>()
                .Concat(
                    this.OfType<RecordVariable>().SelectMany(v => v.ToValueReferences()).Cast<WorkflowVariableReference>());
        }

        /// <summary>
        /// Walks the path from a top-level variable through record members, then requires the final
        /// variable's Type to equal ExpectedType. Example: the path Order, Total succeeds only if
        /// Order is a RecordVariable with a member Total whose Type matches. A segment that follows
        /// a non-record variable, including a record set, makes it fail. An empty Path makes First
        /// throw.
        /// </summary>
        public bool CanResolve(VariableUsage usage)
        {
            if (usage == null)
            {
                throw new ArgumentNullException("usage");
            }

            var v = this.GetVariableOrNull(usage.Path.First());

            if (v == null)
            {
                return false;
            }

            foreach (var segment in usage.Path.Skip(1))
            {
                if (!(v is RecordVariable))
                {
                    return false;
                }

                if (!((RecordVariable)v).Members.ContainsKey(segment))
                {
                    return false;
                }

                v = ((RecordVariable)v).Members[segment];
            }

            if (usage.ExpectedType != v.Type)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// CanResolve runs first, so the walk below can cast and index members without further
        /// checks. The final cast to T still throws if the variable is not a T.
        /// </summary>
        public T Resolve<T>(VariableUsage usage) where T : WorkflowVariable
        {
            if (usage == null)
            {
                throw new ArgumentNullException("usage");
            }

            if (!this.CanResolve(usage))
            {
                throw new Exception("Cannot resolve the variable.");
            }

            var v = this.GetVariableOrNull(usage.Path.First());

            foreach (var segment in usage.Path.Skip(1))
            {
                v = ((RecordVariable)v).Members[segment];
            }

            return (T)v;
        }

        /// <summary>
        /// Answers by reference kind. Constants always resolve, and a simple reference needs a
        /// simple variable of that name. A record field needs both the record and the field. A
        /// record-set reference needs only the set, not any field. Any other reference type throws
        /// NotImplementedException.
        /// </summary>
        public bool CanResolve(WorkflowVariableReference reference)
        {
            if (reference == null)
            {
                throw new ArgumentNullException("reference");
            }

            if (reference is ConstantReference)
            {
                return true;
            }

            if (reference is SimpleVariableReference)
            {
                return ContainsSimpleVariable(((SimpleVariableReference)reference).VariableName);
            }
            
            if (reference is RecordFieldVariableReference)
            {
                var rf = (RecordFieldVariableReference)reference;
                return 
                    ContainsRecordVariable(rf.RecordName) && 
                    GetRecordVariable(rf.RecordName).Members.ContainsKey(rf.FieldName);
            }

            if (reference is RecordSetVariableReference)
            {
                var rsf = (RecordSetVariableReference)reference;
                return
                    ContainsRecordSetVariable(rsf.RecordSetName);
            }

            throw new NotImplementedException("Unknown variable reference type: " + reference.GetType().Name);
        }

        /// <summary>
        /// Check if the referenced variable is a future value, therefore not known at the moment.
        /// </summary>
        /// <param name="reference"></param>
        /// <returns>True if future value, false otherwise.</returns>
        public bool IsFuture(WorkflowVariableReference reference)
        {
            if (reference == null)
            {
                throw new ArgumentNullException("reference");
            }

            if (reference is ConstantReference)
            {
                return false;
            }

            // Unlike CanResolve, this looks variables up through the typed getters, which throw
            // when the name is missing or has another kind, so CanResolve should pass first. A
            // record-field reference reports the record's IsFuture, not the field's.
            if (reference is SimpleVariableReference)
            {
                return GetSimpleVariable(((SimpleVariableReference)reference).VariableName).IsFuture;
            }

            if (reference is RecordFieldVariableReference)
            {
                var rf = (RecordFieldVariableReference)reference;
                return GetRecordVariable(rf.RecordName).IsFuture;
            }

            if (reference is RecordSetVariableReference)
            {
                var rsf = (RecordSetVariableReference)reference;
                return GetRecordSetVariable(rsf.RecordSetName).IsFuture;
            }

            throw new NotImplementedException("Unknown variable reference type");
        }

        public bool ContainsVariable(string variableName)
        {
            return this.variables.ContainsKey(variableName);
        }

        /// <summary>
        /// Each Contains test of this kind is false both when the name is absent and when it names
        /// a variable of another kind.
        /// </summary>
        public bool ContainsSimpleVariable(string variableName)
        {
            return this.GetVariableOrNull(variableName) is SimpleVariable;
        }

        public bool ContainsRecordVariable(string variableName)
        {
            return this.GetVariableOrNull(variableName) is RecordVariable;
        }

        public bool ContainsRecordSetVariable(string variableName)
        {
            return this.GetVariableOrNull(variableName) is RecordSetVariable;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name; the typed getters below also throw an
        /// invalid cast when the kind differs.
        /// </summary>
        public WorkflowVariable GetVariable(string variableName)
        {
            return this.variables[variableName];
        }

        public WorkflowVariable GetVariableOrNull(string variableName)
        {
            WorkflowVariable variable;
            if (this.variables.TryGetValue(variableName, out variable))
            {
                return variable;
            }
            return null;
        }

        public SimpleVariable GetSimpleVariable(string variableName)
        {
            return (SimpleVariable)this.GetVariable(variableName);
        }

        public RecordVariable GetRecordVariable(string variableName)
        {
            return (RecordVariable)this.GetVariable(variableName);
        }

        public RecordSetVariable GetRecordSetVariable(string variableName)
        {
            return (RecordSetVariable)this.GetVariable(variableName);
        }

        /// <summary>
        /// Ignores anything that is not a WorkflowVariable, including null, rather than throwing.
        /// </summary>
        public void Add(object obj)
        {
            WorkflowVariable variable = obj as WorkflowVariable;
            
            if (variable != null)
            {
                this.Add(variable);
            }
        }

        public void Add(WorkflowVariable variable)
        {
            // Indexer assignment replaces any variable of the same name, unlike the constructor,
            // which throws on duplicates.
            this.variables[variable.Name] = variable;
        }

        public IEnumerator<WorkflowVariable> GetEnumerator()
        {
            return this.variables.Values.GetEnumerator();
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.variables.Values.GetEnumerator();
        }

        private static SimpleVariable IntersectSimpleVariables(IEnumerable<SimpleVariable> simples)
        {
            // Name and IsSystemVariable come from the first variable only; only Sources are merged
            // across all of them.
            return new SimpleVariable(simples.First().Name)
            {
                IsSystemVariable = simples.First().IsSystemVariable,
                Sources = UnionSources(simples)
            };
        }

        private static RecordVariable IntersectRecordFields(IEnumerable<RecordVariable> records)
        {
            // A member of the first record is kept only if every record has a member with that
            // name, and the kept member objects come from the first record.
            return new RecordVariable(records.First().Name, records.First().Members.Values.Where(v => 
                records.All(r => 
                    r.Members.ContainsKey(v.Name))))
            {
                IsSystemVariable = records.First().IsSystemVariable,
                Sources = UnionSources(records)
            };
        }

        private static RecordSetVariable IntersectRecordSetFields(IEnumerable<RecordSetVariable> records)
        {
            // The same narrowing as IntersectRecordFields, applied to record-set members.
            return new RecordSetVariable(records.First().Name, records.First().Members.Values.Where(v =>
                records.All(r =>
                    r.Members.ContainsKey(v.Name))))
            {
                IsSystemVariable = records.First().IsSystemVariable,
                Sources = UnionSources(records)
            };
        }

        /// <summary>
        /// Collects every source of every variable once, since the HashSet drops repeats.
        /// </summary>
        private static HashSet<VariableSource> UnionSources(IEnumerable<WorkflowVariable> variables)
        {
            var hs = new HashSet<VariableSource>();
            foreach (var v in variables)
            {
                hs.UnionWith(v.Sources);
            }
            return hs;
        }
    }
}
