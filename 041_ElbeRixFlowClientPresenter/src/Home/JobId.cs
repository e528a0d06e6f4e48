/*
 * Wraps a Guid as a job identity; equality and hashing follow the Guid, and it converts implicitly
 * back to Guid.
 */
using System;



namespace ElbeRix.Flow.Client.Presenter.Home
{
    public readonly struct JobId
    {
		private readonly Guid _id;

		public JobId(Guid id) => _id = id;

		public static implicit operator Guid(JobId id) => id._id;

		public override bool Equals(object obj)
		{
			return obj is JobId state && state._id == _id;
		}

		public override int GetHashCode() => _id.GetHashCode();

		public override string ToString() => _id.ToString();
	}
}
