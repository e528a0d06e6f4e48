#if !WINRT
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Attachments;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public abstract class Trinket
	{
		/// <summary>
		/// Intended for runtime env, stops any bg procesing, connectors, etc.
		/// Trinket is in a state where it's not really usable afterwards.
		/// </summary>
		public virtual void Kill() {}

		public abstract bool QuacksLike(WorkflowVariable variable);

		public abstract WorkflowVariable.VariableType VariableType { get; }

		public abstract WorkflowVariable ToVariable(string name);

		public virtual int CompareTo(object obj)
		{
			if(obj == null) throw new InvalidTrinketComparisonException(ToNativeType().GetType(), null);

			var other = obj as Trinket;
			if (other != null)
				throw new InvalidTrinketComparisonException(ToNativeType().GetType(), other.ToNativeType().GetType());
			throw new InvalidTrinketComparisonException(ToNativeType().GetType(), obj.GetType());
        }

		public virtual IEnumerable<Treasure> FindTreasures()
		{
			yield break;
		}

		public abstract object ToNativeType();

		public NamedTrinket ToNamedTrinket(string name)
		{
			return new NamedTrinket(name, this);
		}
	}
}
#endif
