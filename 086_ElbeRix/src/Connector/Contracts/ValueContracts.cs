using System;
using System.Xml.Serialization;

namespace ElbeRix.Connector.Contracts
{
	/// <summary>
	/// Represents value being used in a trigger.
	/// </summary>
	public class SimpleValueContract : Contract, ICanHaveMultipleResults, IEquatable<SimpleValueContract>
	{
		/// <summary>
		/// Flag indicating whether these fields represent a collection of records or just a single record.
		/// </summary>
		public bool Multiple { get; set; }

		#region Equality overloads
		/// <summary>
		/// A null left operand is equal only to another null.
		/// </summary>
		public static bool operator ==(SimpleValueContract c1, SimpleValueContract c2)
		{
			return ((object)c1) == null ? ((object)c2) == null : c1.Equals(c2);
		}

		public static bool operator !=(SimpleValueContract c1, SimpleValueContract c2)
		{
			return !(c1 == c2);
		}

		public bool Equals(SimpleValueContract other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;

			// Runtime types must match, so a derived contract such as TypedSimpleValueContract
			// never equals a plain SimpleValueContract here.
			if (this.GetType() == other.GetType())
				return other.Multiple.Equals(Multiple);
			return false;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			return
				ReferenceEquals(this, obj) ||
				Equals(obj as SimpleValueContract);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return (base.GetHashCode()*397) ^ Multiple.GetHashCode();
			}
		}
		#endregion
	}

	public class TypedSimpleValueContract : SimpleValueContract, IEquatable<TypedSimpleValueContract>
	{
		/// <summary>
		/// Type is fixed at construction because its setter is private.
		/// </summary>
		public TypedSimpleValueContract(Type type)
		{
			Type = type;
		}

		/// <summary>
		/// Type to store in record field
		/// </summary>
		public Type Type { get; private set; }

		#region Equality overloads
		public static bool operator ==(TypedSimpleValueContract c1, TypedSimpleValueContract c2)
		{
			return ((object)c1) == null ? ((object)c2) == null : c1.Equals(c2);
		}

		public static bool operator !=(TypedSimpleValueContract c1, TypedSimpleValueContract c2)
		{
			return !(c1 == c2);
		}

		public bool Equals(TypedSimpleValueContract other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;

			// Only Type is compared here. Multiple is not part of this comparison.
			return other.Type == Type;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			return
				ReferenceEquals(this, obj) ||
				Equals(obj as TypedSimpleValueContract);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return (Type != null) ? Type.GetHashCode() : 0;
			}
		}
		#endregion
	}

	/// <summary>
	/// Represents a a state we do not know about. The Connection framework will convert this back to the correct
	/// ContractType of the connected connector.
	/// </summary>
	public class UnspecifiedContract : Contract, IEquatable<UnspecifiedContract>
	{
		#region Equality overloads
		/// <summary>
		/// A null left operand is equal only to another null, as in SimpleValueContract.
		/// </summary>
		public static bool operator ==(UnspecifiedContract c1, UnspecifiedContract c2)
		{
			return ((object)c1) == null ? ((object)c2) == null : c1.Equals(c2);
		}

		public static bool operator !=(UnspecifiedContract c1, UnspecifiedContract c2)
		{
			return !(c1 == c2);
		}

		/// <summary>
		/// Every UnspecifiedContract equals every other one, since there is no state to compare,
		/// but not null.
		/// </summary>
		public bool Equals(UnspecifiedContract other)
		{
			return ((object)other) != null;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			return
				ReferenceEquals(this, obj) ||
				Equals(obj as UnspecifiedContract);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return base.GetHashCode();
			}
		}
		#endregion
	}
}
