/*
 * Wraps a string id with value equality: two instances are equal, and hash alike, exactly when
 * their Id strings are equal.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature
{
	public class SignatureInstanceId
	{
		public SignatureInstanceId(string id)
		{
			Id = id;
		}

		public string Id { get; }

		public override bool Equals(object obj)
		{
			return obj is SignatureInstanceId id && id.Id == Id;
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}

		public override string ToString()
		{
			return Id;
		}
	}
}
