/*
 * A trinket whose members come from an async factory wrapped in LazyAsync. The factory's result is
 * copied into a list, so readers enumerate a fixed collection. GetMembers returns the lazy value's
 * task.
 */
using System;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data.TypeConverters;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public sealed class TupleTrinket : Trinket
	{
		private readonly LazyAsync<IEnumerable<Trinket>> _getMembers;
		public TupleTrinket(Func<Task<IEnumerable<Trinket>>> getMembers)
		{
			_getMembers = new LazyAsync<IEnumerable<Trinket>>(async () => 
			{
				return (await getMembers()).ToList();
			});
		}

		public override ValueTask<WorkflowVariable> ToVariable(string name)
		{
			return new ValueTask<WorkflowVariable>(new TupleVariable(name));
		}

		public Task<IEnumerable<Trinket>> GetMembers()
		{
			return _getMembers.Value;
		}

		public override WorkflowVariable.VariableType VariableType => WorkflowVariable.VariableType.Tuple;
		public override bool QuacksLike(WorkflowVariable variable)
		{
			return variable is TupleVariable;
		}

		public override object ToNativeType()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Compares references: 0 only for this same instance and 1 for anything else, including
		/// null, and never -1. NcEquals is therefore true only for the same tuple.
		/// </summary>
		public override int CompareTo(object obj)
		{
			if(obj != this)
			{
				return 1;
			}
			return 0;
		}

		public override T Accept<T>(ITrinketVisitor<T> visitor)
		{
			return visitor.Visit(this);
		}
	}
}
