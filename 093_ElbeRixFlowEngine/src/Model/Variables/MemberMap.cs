/*
 * Gives a read-only view of workflow variables keyed by member name by forwarding every lookup,
 * enumeration and count to the dictionary it was given. That dictionary is kept by reference, not
 * copied, so writes made through another reference to it, as MutableMemberMap makes, show through
 * this view.
 */
using System.Collections;
using System.Collections.Generic;

using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.Variables
{
	public class MemberMap : IMemberMap
	{
		public MemberMap (IReadOnlyDictionary<string, WorkflowVariable> dictionary)
		{
			_dictionary = dictionary;
		}

        public WorkflowVariable this[string key] {
			get {
				// TryGet and ContainsKey are the checks to use when a key may be absent.
				return _dictionary[key];
			}
		}

		public IEnumerable<string> Keys {
			get {
				return _dictionary.Keys;
			}
		}

		public IEnumerable<WorkflowVariable> Values {
			get {
				return _dictionary.Values;
			}
		}

		public int Count {
			get {
				return _dictionary.Count;
			}
		}

		public bool TryGet(string key, out WorkflowVariable variable)
		{
			return _dictionary.TryGetValue (key, out variable);
		}

		public bool ContainsKey(string key)
		{
			return _dictionary.ContainsKey (key);
		}

		public IEnumerator<KeyValuePair<string, WorkflowVariable>> GetEnumerator ()
		{
			return _dictionary.GetEnumerator ();
		}

		IEnumerator IEnumerable.GetEnumerator ()
		{
			return _dictionary.GetEnumerator ();
		}

		private readonly IReadOnlyDictionary<string, WorkflowVariable> _dictionary;
	}
}
