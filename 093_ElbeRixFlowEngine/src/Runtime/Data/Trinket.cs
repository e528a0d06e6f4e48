/*
 * Base type for runtime values. Subclasses supply visitor dispatch through Accept, a native .NET
 * value, and conversion to and from workflow variables. The base CompareTo throws
 * InvalidTrinketComparisonException on every path, naming this value's native type, so NcEquals
 * only works for subclasses that override CompareTo. FindTreasures defaults to an empty sequence
 * and Kill to doing nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public abstract class Trinket : ITypeConvertable
    {
        public virtual int CompareTo(object obj)
        {
            if (null == obj)
                throw new InvalidTrinketComparisonException(ToNativeType().GetType(), null);

            var otherTrinket = obj as Trinket;
            if (null != otherTrinket)
                throw new InvalidTrinketComparisonException(ToNativeType().GetType(), otherTrinket.ToNativeType().GetType());

            throw new InvalidTrinketComparisonException(ToNativeType().GetType(), obj.GetType());
        }

        public virtual bool NcEquals(Trinket other)
        {
            return 0 == CompareTo(other);
        }

        public abstract T Accept<T>(ITrinketVisitor<T> visitor);

        public virtual IAsyncEnumerable<Treasure> FindTreasures()
        {
            return AsyncEnumerable.Empty<Treasure>();
        }

        public abstract object ToNativeType();
        public abstract bool QuacksLike(WorkflowVariable variable);
        public abstract ValueTask<WorkflowVariable> ToVariable(string name);
        public abstract WorkflowVariable.VariableType VariableType { get; }
        public virtual void Kill()
        {
        }

        /// <summary>
        /// Passes this same instance, not a copy, to NamedTrinket together with the name.
        /// </summary>
        public NamedTrinket ToNamedTrinket(string name)
        {
            return new NamedTrinket(name, this);
        }
    }
}
