/*
 * Holds workflow variables keyed by unique name and combines such sets. Construction turns any
 * sequence, or plain strings wrapped as SimpleVariable, into a name-keyed dictionary that backs
 * both lookup and enumeration. Union merges collections by name after reversing their order.
 * Intersect keeps only names shared by every collection and narrows record and table members to
 * those common to all. Chain layers collections so earlier ones win for ordinary variables, while
 * system variables are gathered at the end. Add and AddRange change the instance in place, but the
 * set operations always build a new collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.Variables
{
  public class WorkflowVariableCollection : IVariableSpace, IEnumerable<WorkflowVariable>
  {
    /// <summary>
    /// Keyed by each variable's Name, so one collection cannot hold two variables under the same
    /// name.
    /// </summary>
    private readonly Dictionary<string, WorkflowVariable> variables;

    public WorkflowVariableCollection(IEnumerable<WorkflowVariable> variables)
    {
      // ToDictionary throws ArgumentException when two input variables share a name, whereas Add
      // replaces the earlier one without complaint.
      this.variables = variables.ToDictionary(x => x.Name, x => x);
    }

    public WorkflowVariableCollection() : this(Enumerable.Empty<WorkflowVariable>())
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

    public static WorkflowVariableCollection Empty()
    {
      return new WorkflowVariableCollection();
    }

    public static WorkflowVariableCollection Union(IEnumerable<WorkflowVariableCollection> variableCollections)
    {
      var vCs = variableCollections.ToList();

      // Reversing puts later collections first before repeated names are dropped, so for [{a1, b},
      // {a2}] the name-based Distinct sees a2 before a1.
      var newCollection = new WorkflowVariableCollection(vCs.AsEnumerable().Reverse().SelectMany(vc => vc).Distinct(v => v.Name));

      return newCollection;
    }

    public static WorkflowVariableCollection Intersect(IEnumerable<WorkflowVariableCollection> variableCollections)
    {
      var variableCollections2 = variableCollections.ToList();
      // No input gives an empty collection, and a single input gives a new collection over that
      // collection's own variable objects.
      if (!variableCollections2.Any()) return Empty();

      if (variableCollections2.Count() == 1) return new WorkflowVariableCollection(variableCollections2.First());

      var variableNames = variableCollections2.SelectMany(vc => vc.variables.Keys).Distinct();
      // A name survives only if every collection contains it, so {a, b} and {b, c} leave just b.
      var commonVariableNames = variableNames.Where(v => variableCollections2.All(vc => vc.ContainsVariable(v))).ToList();

      // A shared name is kept only if all collections pass the same one of the three kind checks;
      // a name that fails all three is dropped from the result.
      var simpleVariables = commonVariableNames.Where(v => variableCollections2.All(vc => vc.ContainsSimpleVariable(v)))
        .Select(v => IntersectSimpleVariables(variableCollections2.Select(vc => vc.GetSimpleVariable(v)))).ToList();
      var complexRecordVariables = commonVariableNames.Where(v => variableCollections2.All(vc => vc.ContainsRecordVariable(v)))
        .Select(v => IntersectRecordFields(variableCollections2.Select(vc => vc.GetRecordVariable(v)))).ToList();
      var complexTableVariables = commonVariableNames.Where(v => variableCollections2.All(vc => vc.ContainsTableVariable(v)))
        .Select(v => IntersectTableFields(variableCollections2.Select(vc => vc.GetTableVariable(v)))).ToList();

      var resultCollection = new WorkflowVariableCollection(Enumerable.Empty<WorkflowVariable>().Concat(complexRecordVariables).Concat(complexTableVariables).Concat(simpleVariables));
      return resultCollection;
    }

    public WorkflowVariableCollection Intersect(WorkflowVariableCollection other)
    {
      return Intersect(new[] { this, other });
    }

    public WorkflowVariableCollection Union(WorkflowVariableCollection other)
    {
      return Union(new[] { this, other });
    }

    public bool ContainsVariable(string variableName)
    {
      return variables.ContainsKey(variableName);
    }

    public WorkflowVariable GetVariable(string variableName)
    {
      // Throws KeyNotFoundException for an unknown name; GetVariableOrNull is the form that does
      // not throw.
      return variables[variableName];
    }

    public WorkflowVariable GetVariableOrNull(string variableName)
    {
      WorkflowVariable var;
      return variables.TryGetValue(variableName, out var) ? var : null;
    }

    public IEnumerable<T> AllOfType<T>() where T : class
    {
      // Expands each variable into itself plus, when complex, its direct members, so T can match a
      // nested member; members of members are not visited.
      Func<WorkflowVariable, IEnumerable<WorkflowVariable>> varIter = v =>
        {
          var all = new List<WorkflowVariable> {v};
          if (v is ComplexVariable) all.AddRange(v.AsComplex().Members.Select(kv => kv.Value));
          return all;
        };

      return this.SelectMany(varIter).OfType<T>();
    }

    public WorkflowVariableCollection Chain(params WorkflowVariableCollection[] collections)
    {
      // This collection is chained ahead of the arguments, so its non-system variables beat
      // same-named ones there; the final Distinct handles a system variable that shares a name
      // with an ordinary one yielded earlier.
      var newVariables = ChainVariables(this.Yield().Concat(collections)).Distinct(v => v.Name);
      return new WorkflowVariableCollection(newVariables);
    }

    public void Add(WorkflowVariable variable)
    {
      // Assigning through the indexer overwrites any existing variable of the same name instead of
      // throwing.
      variables[variable.Name] = variable;
    }

    public void AddRange(IEnumerable<WorkflowVariable> variables)
    {
      variables.ForEach(v => Add(v));
    }

    public IEnumerator<WorkflowVariable> GetEnumerator()
    {
      // Yields the stored variable objects, in an order that Dictionary does not specify.
      return variables.Values.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return variables.Values.GetEnumerator();
    }

    protected static IEnumerable<WorkflowVariable> ChainVariables(IEnumerable<WorkflowVariableCollection> collections)
    {
      // Collections already walked; an ordinary variable is skipped when any of them has that
      // name, so the earliest collection wins.
      var done = new List<WorkflowVariableCollection>();
      foreach (var c in collections)
        {
          foreach (var v in c.Where(v => !v.IsSystemVariable && !done.SelectMany(vs => vs).Any(x => x.Name.Equals(v.Name))))
            {
              yield return v;
            }

          done.Add(c);
        }

      // System variables from all collections come after the ordinary ones, with repeated names
      // removed.
      foreach (var v in collections.SelectMany(c => c).Where(v => v.IsSystemVariable).Distinct(v => v.Name))
        {
          yield return v;
        }
    }

    private static SimpleVariable IntersectSimpleVariables(IEnumerable<SimpleVariable> simples)
    {
      // Name and system flag are taken from the first input only.
      return new SimpleVariable(simples.First().Name)
               {
                 IsSystemVariable = simples.First().IsSystemVariable,
               };
    }

    private static RecordVariable IntersectRecordFields(IEnumerable<RecordVariable> records)
    {
      // Keeps the first record's member objects that every record also has by name: {x, y, z} and
      // {y, z, w} give {y, z}.
      return new RecordVariable(records.First().Name, records.First().Members.Values.Where(v => records.All(r => r.Members.ContainsKey(v.Name))))
        {
          IsSystemVariable = records.First().IsSystemVariable,
        };
    }

    private static TableVariable IntersectTableFields(IEnumerable<TableVariable> records)
    {
      // Narrows table members in the same way as for records.
      return new TableVariable(records.First().Name, records.First().Members.Values.Where(v => records.All(r => r.Members.ContainsKey(v.Name))))
      {
        IsSystemVariable = records.First().IsSystemVariable,
      };
    }
  }
}
