/*
 * Stores a Guid property in a 36-character string column, for schemas where a uniqueidentifier
 * column cannot be used. NullSafeSet writes the Guid's string form and NullSafeGet parses the
 * column back into a Guid, with null passed through unchanged both ways. The type reports itself
 * immutable, so DeepCopy, Assemble, Disassemble and Replace hand values back as they are.
 */
using System;
using System.Data.Common;
using NHibernate;
using NHibernate.Engine;
using NHibernate.SqlTypes;
using NHibernate.UserTypes;

namespace Elberix.Flow.Client.Portal2.DAL.NHibernateConfiguration
{
	/// <summary>
	/// Maps a Guid as a string to the database.
	/// Only use when schema prevents usage of uniqueidentifier (SQL Server)
	/// </summary>
	public class StringBackedGuidUserType : IUserType
	{
		public bool Equals(object x, object y)
		{
			return object.Equals(x, y);
		}

		public int GetHashCode(object x)
		{
			return x.GetHashCode();
		}

		public object DeepCopy(object value)
		{
			return value;
		}

		public object Replace(object original, object target, object owner)
		{
			return original;
		}

		public object Assemble(object cached, object owner)
		{
			return cached;
		}

		public object Disassemble(object value)
		{
			return value;
		}

		public SqlType[] SqlTypes
		{
			// 36 is the length of a Guid's default string form: 32 hex digits plus 4 hyphens.
			get { return new SqlType[] { SqlTypeFactory.GetString(36) }; }
		}

		public virtual Type ReturnedType
		{
			get { return typeof(Guid); }
		}

		public bool IsMutable
		{
			get { return false; }
		}

		public void NullSafeSet(DbCommand cmd, object value, int index, ISessionImplementor session)
		{
			if (value == null)
			{
				NHibernateUtil.String.NullSafeSet(cmd, null, index, session);
			}
			else
			{
				NHibernateUtil.String.NullSafeSet(cmd, value.ToString(), index, session);
			}
		}

		public object NullSafeGet(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
		{
			if (NHibernateUtil.String.NullSafeGet(rs, names[0], session) == null)
			{
				return null;
			}
			else
			{
				// The Guid constructor throws FormatException when the stored text is not a valid
				// Guid string.
				return new Guid((string)NHibernateUtil.String.NullSafeGet(rs, names[0], session));
			}
		}
	}
}
