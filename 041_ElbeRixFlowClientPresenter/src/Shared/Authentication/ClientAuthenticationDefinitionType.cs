/*
 * Auth definition kinds 0 to 7; OAuth and Simple alias OAuth2 and Basic, so explicit numbering
 * resumes at 4.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Authentication
{
    public enum ClientAuthenticationDefinitionType
	{
		None,
		Basic,
		OAuth2,
		OpenId,
		OAuth = OAuth2,
		Simple = Basic,
		Connector = 4,
		Cloud = 5,
		WellknownFlowConfigIssuer = 6,
		WellknownFlowConfigCredentialType = 7
	}
}
