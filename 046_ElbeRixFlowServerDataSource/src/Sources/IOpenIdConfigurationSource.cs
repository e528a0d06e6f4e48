/*
 * Declares storage for a single OpenID configuration, which is read, saved or deleted without
 * passing any key.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources;

public interface IOpenIdConfigurationSource
{
	ServerUltimateOpenIdConfiguration GetConfigurationOrNull();

	void SaveConfiguration( ServerUltimateOpenIdConfiguration configuration );

	void DeleteOpenIdConfiguration();
}
