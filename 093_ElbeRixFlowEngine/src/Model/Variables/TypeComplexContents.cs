/*
 * Describes a declared record type: each member variable is stored with an optional evaluator for
 * its default value, keyed by the variable's name. TypeComplexContentMembers is a read-only member
 * map over those parts, created once in the constructor and projecting each part to its variable
 * on every call, so members added later appear in it. Such a type has no functions.
 * RecordVariable's empty-value builder asks HasDefaultValue for each member and evaluates
 * GetDefaultValue only where that returns true.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Model.Variables
{
	internal class TypeComplexContentMembers : IMemberMap
	{
		public TypeComplexContentMembers(TypeComplexContents type)
		{
			this._type = type;
		}

		public WorkflowVariable this[string key] => _type.Parts[key].Variable;
		public IEnumerable<string> Keys => _type.Parts.Keys;
		public IEnumerable<WorkflowVariable> Values => _type.Parts.Values.Select(v => v.Variable);
		public int Count => _type.Parts.Count;

		/// <summary>
		/// Returns false with a null variable for an unknown name instead of throwing.
		/// </summary>
		public bool TryGet(string key, out WorkflowVariable variable)
		{
			if (_type.Parts.TryGetValue(key, out var part))
			{
				variable = part.Variable;
				return true;
			}

			variable = null;
			return false;
		}

		public bool ContainsKey(string key) => _type.Parts.ContainsKey(key);

		/// <summary>
		/// Builds a fresh projection on each call, so enumeration reflects the parts at the time it
		/// starts.
		/// </summary>
		private IEnumerator<KeyValuePair<string, WorkflowVariable>> GetEnumeratorImpl() => _type.Parts.Select(p => new KeyValuePair<string, WorkflowVariable>(p.Key, p.Value.Variable)).GetEnumerator();

		public IEnumerator<KeyValuePair<string, WorkflowVariable>> GetEnumerator() => GetEnumeratorImpl();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumeratorImpl();

		private readonly TypeComplexContents _type;
	}


	public class TypeComplexContents : IComplexContents
	{
		public void Add(WorkflowVariable variable, ICanBeEvaluated defaultValueEvaluatorOrNull)
		{
			this.Add(new Part() { Variable = variable, DefaultValueEvaluatorOrNull = defaultValueEvaluatorOrNull });
		}

		internal IReadOnlyDictionary<string, Part> Parts => _parts;

		/// <summary>
		/// A second member with the same Name throws from Dictionary.Add.
		/// </summary>
		private void Add(Part member)
		{
			this._parts.Add(member.Variable.Name, member);
		}

		public IMemberMap Members => _memberMap;
		public IFunctionMap Functions => EmptyFunctionMap.Instance;
		/// <summary>
		/// Requires HasDefaultValue(member) to be true; RecordVariable checks that before calling
		/// here.
		/// </summary>
		public ValueTask<IValue> GetDefaultValue(string member, IExpressionScope scope, ILiteralAdapter adapter)
		{
			return this._parts[member].DefaultValueEvaluatorOrNull.Evaluate(scope, adapter);
		}
		public bool HasDefaultValue(string member)
		{
			return this._parts[member].DefaultValueEvaluatorOrNull != null;
		}


		public TypeComplexContents()
		{
			_memberMap = new TypeComplexContentMembers(this);
		}

		internal class Part
		{
			public WorkflowVariable Variable { get; set; }
			public ICanBeEvaluated DefaultValueEvaluatorOrNull { get; set; }
		}

		private readonly TypeComplexContentMembers _memberMap;
		private readonly Dictionary<string, Part> _parts = new Dictionary<string, Part>();
	}
}
