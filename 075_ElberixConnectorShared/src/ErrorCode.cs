namespace Elberix.Connector.Shared
{
	/// <summary>
	/// Why a partner refused a message (carried by <see cref="ErrorResponseMessage"/>).
	/// </summary>
	public enum ErrorCode
	{
		Default = 0,
		Success,
		Authentication,
		Deserialization,
		IncompatibleVersion,
		KeyVerification,
		Normalization,
		ServerDoesntTrustUs
	}
}
