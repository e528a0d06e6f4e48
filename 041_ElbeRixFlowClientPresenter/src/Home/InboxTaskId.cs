namespace ElbeRix.Flow.Client.Presenter.Home
{
	/// <summary>
	/// Wraps a string id; a default instance holds null, which hashes to zero.
	/// </summary>
	public readonly struct InboxTaskId
	{
		private readonly string _id;

		public InboxTaskId(string id) => _id = id;

		public static implicit operator string(InboxTaskId id) => id._id;

		public override bool Equals(object obj)
		{
			return obj is InboxTaskId task && task._id == _id;
		}

		public override int GetHashCode() => _id?.GetHashCode() ?? 0;

		public override string ToString() => _id;
	}
}
