namespace ElbeRix.Flow.Client.Presenter.Shared.Authentication
{
    /// <summary>
    /// Authentication kind a client definition requires.
    /// </summary>
    public enum ClientAuthenticationDefinitionType
	{
		None,
		Basic,
		OAuth2,
		OpenId
	}
}
