namespace ElbeRix.Flow.Connector.TaskAuthorization
{
	/// <summary>
	/// Authentication type names shared by definitions that more than one connector declares.
	/// </summary>
	public static class AuthenticationTypes
	{
		public const string RestApiKey = "REST API Key";
	}
}
