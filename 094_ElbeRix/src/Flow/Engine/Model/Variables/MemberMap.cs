using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Model.Variables
{
	/// <summary>
	/// A map from member name to variable
	/// </summary>
	/// <remarks>This class is immutable</remarks>
	public class MemberMap : IMemberMap
	{
		private readonly IDictionary<string, WorkflowVariable> _dictionary;

		/// <summary>
		/// The dictionary is kept by reference, not copied; MutableMemberMap relies on this so its
		/// edits show through this map.
		/// </summary>
		public MemberMap(IDictionary<string, WorkflowVariable> dictionary)
		{
			_dictionary = dictionary;
		}

		public WorkflowVariable this[string key]
		{
			get
			{
				// Throws KeyNotFoundException for an unknown key; use ContainsKey first.
				return _dictionary[key];
			}
		}

		public IEnumerable<string> Keys
		{
			get
			{
				return _dictionary.Keys;
			}
		}

		public IEnumerable<WorkflowVariable> Values
		{
			get
			{
				return _dictionary.Values;
			}
		}

		public int Count
		{
			get
			{
				return _dictionary.Count;
			}
		}

		public bool ContainsKey(string key)
		{
			return _dictionary.ContainsKey(key);
		}

		public IEnumerator<KeyValuePair<string, WorkflowVariable>> GetEnumerator()
		{
			return _dictionary.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _dictionary.GetEnumerator();
		}
	}

	/// <summary>
	/// Function map that has variables defined and specifically added
	/// </summary>
	/// <remarks>This class is not thread-safe!</remarks>
	internal class MutableFunctionMap : IFunctionMap
	{
		public void Add(string name, FunctionValue function)
		{
			// Throws ArgumentException when a function with the name already exists.
			_functions.Add(name, function);
		}
		
		public IEnumerable<string> AllFunctionNames
		{
			get { return _functions.Keys; }
		}

		public FunctionValue GetFunction(string name)
		{
			return _functions[name];
		}

		public bool ContainsFunction(string name)
		{
			return _functions.ContainsKey(name);
		}

		private readonly Dictionary<string, FunctionValue> _functions = new Dictionary<string, FunctionValue>();
	}

	/// <summary>
	/// Variable map that has variables defined and specifically added
	/// </summary>
	/// <remarks>This class is not thread-safe!</remarks>
	public class MutableMemberMap : MemberMap
	{
		private readonly Dictionary<string, WorkflowVariable> _members;

		/// <summary>
		/// The same dictionary backs both this class and the base map, so Add and Replace are
		/// visible through the read-only members.
		/// </summary>
		public MutableMemberMap(Dictionary<string, WorkflowVariable> dict) : base(dict)
		{
			_members = dict;
		}
		
		public void Add(string key, WorkflowVariable value)
		{
			// Throws ArgumentException for an existing key; use Replace to overwrite.
			_members.Add(key, value);
		}

		public void Replace(string key, WorkflowVariable value)
		{
			// Inserts the key when it is not yet present.
			_members[key] = value;
		}
	}
}
