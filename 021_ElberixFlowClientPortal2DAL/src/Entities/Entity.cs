/*
 * Gives entities identity-based equality: two instances are equal when they are the same
 * reference, or when both have a non-default Id (such as 0 for int), the Ids match, and one type
 * derives from the other. Hash codes follow the Id, or the reference while the Id is still
 * default.
 */
using System;

namespace Elberix.Flow.Client.Portal2.DAL.Entities
{
	public abstract class Entity<TId>
	{
		public virtual TId Id { get; protected set; }

		public override bool Equals(object obj)
		{
			return Equals(obj as Entity<TId>);
		}

		private static bool IsTransient(Entity<TId> obj)
		{
			return obj != null && Equals(obj.Id, default(TId));
		}

		private Type GetUnproxiedType()
		{
			return GetType();
		}

		public virtual bool Equals(Entity<TId> other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			if (!IsTransient(this) && !IsTransient(other) && Equals(Id, other.Id))
			{
				var otherType = other.GetUnproxiedType();
				var thisType = GetUnproxiedType();
				return thisType.IsAssignableFrom(otherType) || otherType.IsAssignableFrom(thisType);
			}

			return false;
		}

		public override int GetHashCode()
		{
			if (Equals(Id, default(TId)))
			{
				return base.GetHashCode();
			}

			return Id.GetHashCode();
		}
	}
}
