/*
 * Adds writes to MemberMap by keeping the same dictionary it hands to the base view, so Add (which
 * throws on a duplicate key) and Replace (which inserts or overwrites) show at once through the
 * inherited lookups.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Model.Variables
{
	public class MutableMemberMap : MemberMap
	{
		public MutableMemberMap (Dictionary<string, WorkflowVariable> dict)
			: base (dict)
		{
			_members = dict;
		}

		/// <summary>
		/// Snapshots the other map into a new dictionary, so later writes here never reach the
		/// other map.
		/// </summary>
		public MutableMemberMap (IMemberMap other)
			: this(other.Keys.ToDictionary (k => k, k => other[k]))
		{
		}

		public void Add(string key, WorkflowVariable value)
		{
			_members.Add (key, value);
		}

		public void Replace(string key, WorkflowVariable value)
		{
			_members [key] = value;
		}

		private readonly Dictionary<string, WorkflowVariable> _members;
	}
}
