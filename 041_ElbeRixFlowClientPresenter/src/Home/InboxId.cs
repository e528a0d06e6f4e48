/*
 * Wraps a Guid as an inbox identity; equality and hashing follow the Guid, and it converts
 * implicitly back to Guid.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Home
{
	public readonly struct InboxId
	{
		private readonly Guid _id;

		public InboxId(Guid id) => _id = id;

		public static implicit operator Guid(InboxId id) => id._id;

		public override bool Equals(object obj)
		{
			return obj is InboxId task && task._id == _id;
		}

		public override int GetHashCode() => _id.GetHashCode();

		public override string ToString() => _id.ToString();
	}
}
