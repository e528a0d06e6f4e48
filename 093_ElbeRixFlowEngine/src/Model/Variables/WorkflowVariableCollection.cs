/*
 * Holds workflow variables in a dictionary keyed by name, so each name maps to exactly one
 * variable, and builds new collections from others by union, intersection and chaining.
 * Constructors that take sequences drop duplicate names before the dictionary is built, while Add
 * replaces any existing entry of the same name. Union puts later collections first, Intersect
 * keeps only names found in every input and merges simple, record and table variables separately,
 * and Chain gives earlier collections priority for ordinary variables but appends system variables
 * from all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// Collection of workflow variables keyed by name.
    /// </summary>
    public class WorkflowVariableCollection : IVariableSpace, IEnumerable<WorkflowVariable>
    {
        #region Private fields
        private readonly IDictionary<string, WorkflowVariable> _variables;
        #endregion

        #region Constructors
        public WorkflowVariableCollection(IEnumerable<WorkflowVariable> variables)
        {
            // Duplicates are removed by name first because ToDictionary throws on a repeated key.
            _variables = variables.Distinct(v => v.Name).ToDictionary(x => x.Name, x => x);
        }

        public WorkflowVariableCollection(IDictionary<string, WorkflowVariable> variables)
        {
            // The dictionary is stored as given, not copied, so a later Add on this collection
            // also changes the caller's dictionary.
            _variables = variables;
        }

        public static async ValueTask<WorkflowVariableCollection> Create(IAsyncEnumerable<WorkflowVariable> variables)
        {
            // Distinct with the name comparer keeps the first variable of each name, so
            // ToDictionaryAsync never sees a repeated key.
            var distinctNames = variables.Distinct(new WorkflowVariableNameComparer());
            var dictionary = await distinctNames.ToDictionaryAsync(v => v.Name, v => v);
            return new WorkflowVariableCollection(dictionary);
        }

        public IEnumerable<string> GetNamesOfVariables()
        {
            return _variables.Keys;
        }

        public WorkflowVariableCollection()
            : this(Enumerable.Empty<WorkflowVariable>())
        { }

        public WorkflowVariableCollection(WorkflowVariable variable)
            : this(new[] { variable })
        { }

        public WorkflowVariableCollection(IEnumerable<string> simpleVariables)
            : this(simpleVariables.Select(v => new SimpleVariable(v)))
        { }

        public WorkflowVariableCollection(string simpleVariable)
            : this(new SimpleVariable(simpleVariable))
        { }
        #endregion

        #region Factory methods

        public static WorkflowVariableCollection Empty()
        {
            return new WorkflowVariableCollection();
        }

        public static WorkflowVariableCollection Union(IEnumerable<WorkflowVariableCollection> variableCollections)
        {
            return Union(variableCollections.ToList());
        }

        public static async ValueTask<WorkflowVariableCollection> UnionAsync(IAsyncEnumerable<WorkflowVariableCollection> variableCollections)
        {
            var list =await variableCollections.ToListAsync();
            return Union(list);
        }

        private static WorkflowVariableCollection Union(IList<WorkflowVariableCollection> collection)
        {
            // Reverse puts the last collection first, so its variables are the first ones the
            // name-based Distinct meets. For example, with [A, B] where both hold "x", B's "x"
            // comes first in the sequence.
            return new WorkflowVariableCollection(
                collection.Reverse().SelectMany((vc) => vc).Distinct(v => v.Name)
                );
        }

        public static WorkflowVariableCollection Intersect(IEnumerable<WorkflowVariableCollection> variableCollections)
        {
            return Intersect(variableCollections.ToList());
        }

        public static async ValueTask<WorkflowVariableCollection> IntersectAsync(IAsyncEnumerable<WorkflowVariableCollection> variableCollections)
        {
            var list = await variableCollections.ToListAsync();
            return Intersect(list);
        }

        public static WorkflowVariableCollection Intersect(IList<WorkflowVariableCollection> collection)
        {
            // No input gives an empty result; a single input is copied through the sequence
            // constructor into a new dictionary that shares the same variable objects.
            if (!collection.Any())
            {
                return Empty();
            }
            if (collection.Count == 1)
            {
                return new WorkflowVariableCollection(collection.First());
            }


            // Keeps only names present in every collection; for {a, b} and {b, c} this gives just
            // "b".
            var allCommonVars = collection.SelectMany((vc) => vc._variables.Keys)
                .Distinct()
                .Where((v) => collection.All((vc) => vc.ContainsVariable(v)))
                .ToList();

            // A name is merged here only if every collection passes the simple check for it.
            // Likewise, the record and table steps below need the same check to pass in every
            // collection. A common name that passes none of the three checks in all collections is
            // left out of the result.
            var simpleVariables = allCommonVars.Where((v) => collection.All((vc) => vc.ContainsSimpleVariable(v)))
                .Select(v => IntersectSimpleVariables(collection.Select((vc) => vc.GetSimpleVariable(v))))
                .ToList();

            var records = allCommonVars.Where((v) => collection.All((vc) => vc.ContainsRecordVariable(v)))
                .Select(v => IntersectRecordFields(collection.Select((vc) => vc.GetRecordVariable(v))))
                .ToList();

            var table = allCommonVars.Where((v) => collection.All((vc) => vc.ContainsTableVariable(v)))
                .Select(v => IntersectTableFields(collection.Select((vc) => vc.GetTableVariable(v))))
                .ToList();

            return new WorkflowVariableCollection(Enumerable.Empty<WorkflowVariable>()
                .Concat(records)
                .Concat(table)
                .Concat(simpleVariables)
               );
        }

        #endregion

        #region Collection manipulation methods
        public WorkflowVariableCollection Intersect(WorkflowVariableCollection other)
        {
            return Intersect(new[] { this, other });
        }

        public WorkflowVariableCollection Union(WorkflowVariableCollection other)
        {
            return Union(new[] { this, other });
        }

        #endregion

        #region Lookup methods

        public bool ContainsVariable(string variableName)
        {
            return _variables.ContainsKey(variableName);
        }

        public WorkflowVariable GetVariable(string variableName)
        {
            return _variables[variableName];
        }

        public WorkflowVariable GetVariableOrNull(string variableName)
        {
            return _variables.TryGetValue(variableName, out var variable) ? variable : null;
        }

        public IEnumerable<T> AllOfType<T>()
            where T : class
        {
            // Yields the variable itself and, for complex variables, its direct members only;
            // members of nested complex members are not visited.
            Func<WorkflowVariable, IEnumerable<WorkflowVariable>> varIter = (v) =>
            {
                var list = new List<WorkflowVariable> { v };

                if (v is ComplexVariable vComplex)
                {
                    list.AddRange(vComplex.AsComplex().Members.Select(kv => kv.Value));
                }
                return list;
            };

            return this.SelectMany(v => varIter(v)).OfType<T>();
        }

        #endregion

        #region Helper methods

        protected static IEnumerable<WorkflowVariable> ChainVariables(IEnumerable<WorkflowVariableCollection> collections)
        {
            var done = new List<WorkflowVariableCollection>();

            foreach (var collection in collections)
            {
                // A non-system variable is yielded only if no earlier collection had any variable
                // of that name, system ones included, so the first collection wins.
                foreach (var variable in collection.Where(v => !v.IsSystemVariable && !done.SelectMany(vs => vs).Any(x => x.Name.Equals(v.Name))))
                {
                    yield return variable;
                }
                done.Add(collection);
            }

            // System variables are appended after the loop, taken from all collections and
            // deduplicated by name.
            foreach (var systemVariable in collections.SelectMany(c => c).Where(v => v.IsSystemVariable).Distinct(v => v.Name))
            {
                yield return systemVariable;
            }
        }

        public WorkflowVariableCollection Chain(params WorkflowVariableCollection[] collections)
        {
            // This collection is chained first, so its ordinary variables take precedence. The
            // final Distinct also drops a system variable whose name an ordinary variable already
            // used.
            return new WorkflowVariableCollection(ChainVariables(Monads.Yield(this).Concat(collections)).Distinct(v => v.Name));
        }

        private static SimpleVariable IntersectSimpleVariables(IEnumerable<SimpleVariable> simples)
        {
            // Only the name and the IsSystemVariable flag of the first variable are carried over;
            // all other properties take the SimpleVariable defaults.
            return new SimpleVariable(simples.First().Name)
            {
                IsSystemVariable = simples.First().IsSystemVariable
            };
        }

        private static RecordVariable IntersectRecordFields(IEnumerable<RecordVariable> records)
        {
            // Keeps the first record's fields whose names are keys in every record's Members; {x,
            // y} and {y, z} give a record with only y, taken from the first record.
            return new RecordVariable(records.First().Name,
                records.First().Members.Values.Where(v => records.All(r => r.Members.ContainsKey(v.Name))))
            {
                IsSystemVariable = records.First().IsSystemVariable
            };
        }

        private static TableVariable IntersectTableFields(IEnumerable<TableVariable> records)
        {
            // Same field intersection as for records: only fields present in every table are kept,
            // and they are taken from the first table.
            return new TableVariable(records.First().Name,
                records.First().Members.Values.Where(v => records.All(r => r.Members.ContainsKey(v.Name))))
            {
                IsSystemVariable = records.First().IsSystemVariable
            };
        }

        #endregion

        public void Add(WorkflowVariable variable)
        {
            // The indexer overwrites an existing entry of the same name instead of throwing.
            _variables[variable.Name] = variable;
        }

        public void AddRange(IEnumerable<WorkflowVariable> workflowVariables)
        {
            workflowVariables.ForEach(Add);
        }

        public async ValueTask AddRangeAsync(IAsyncEnumerable<WorkflowVariable> workflowVariables)
        {
            await workflowVariables.ForEachAsync(Add);
        }

        #region Enumerator

        public IEnumerator<WorkflowVariable> GetEnumerator()
        {
            // Values come in the dictionary's order, which is not insertion order by contract.
            return _variables.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _variables.Values.GetEnumerator();
        }
        #endregion
    }
}
