/*
 * Defines contracts for simple values: the plain one is told apart only by its Multiple flag, the
 * typed one only by its .NET Type. Each class has a typed Equals, an object Equals and ==
 * operators that all route to the typed Equals, plus a hash built from the same member that Equals
 * compares.
 */
using System;

namespace ElbeRix.Connector.Contracts
{
	public class SimpleValueContract : Contract, ICanHaveMultipleResults, IEquatable<SimpleValueContract>
	{
		public bool Multiple { get; set; }

		public static bool operator ==(SimpleValueContract c1, SimpleValueContract c2)
		{
			// A null left operand is equal only to another null.
			return ReferenceEquals(null, c1) ? ReferenceEquals(null, c2) : c1.Equals(c2);
		}

		public static bool operator !=(SimpleValueContract c1, SimpleValueContract c2)
		{
			return !(c1 == c2);
		}

		public bool Equals(SimpleValueContract other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			// The runtime types must match, so a TypedSimpleValueContract never equals a plain
			// SimpleValueContract through this method.
			if (GetType() == other.GetType())
			{
				return other.Multiple.Equals(Multiple);
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}
			return ReferenceEquals(this, obj) || Equals(obj as SimpleValueContract);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Contract.GetHashCode returns 0, so the result is just the bool hash: 1 when
				// Multiple is true and 0 when it is false.
				return base.GetHashCode() * 397 ^ Multiple.GetHashCode();
			}
		}
	}

	public class TypedSimpleValueContract : SimpleValueContract, IEquatable<TypedSimpleValueContract>
	{
		public TypedSimpleValueContract(Type type)
		{
			Type = type;
		}

		public Type Type { get; private set; }

		public static bool operator ==(TypedSimpleValueContract c1, TypedSimpleValueContract c2)
		{
			return ReferenceEquals(null, c1) ? ReferenceEquals(null, c2) : c1.Equals(c2);
		}

		public static bool operator !=(TypedSimpleValueContract c1, TypedSimpleValueContract c2)
		{
			return !(c1 == c2);
		}

		public bool Equals(TypedSimpleValueContract other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			// Multiple is not compared, so typed contracts for the same Type are equal whatever
			// their Multiple flags are.
			return other.Type == Type;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}
			return ReferenceEquals(this, obj) || Equals(obj as TypedSimpleValueContract);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Hashes only Type, matching what Equals compares.
				return Type != null ? Type.GetHashCode() : 0;
			}
		}
	}
}
