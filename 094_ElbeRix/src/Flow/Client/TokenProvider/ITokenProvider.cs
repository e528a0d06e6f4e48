namespace ElbeRix.Flow.Client.TokenProvider
{
	/// <summary>
	/// Either argument may be null, for example when a stored credential or token is reused.
	/// </summary>
	internal interface ITokenProvider
	{
		/// <summary>
		/// Get the token for the specific user
		/// </summary>
		/// <param name="userName">User for whom token is retrieved, may be null</param>
		/// <param name="passwordPlainText">Password of the user in plain text, may be null</param>
		/// <returns>Token for the user</returns>
		string Token(string userName, string passwordPlainText);
	}
}
