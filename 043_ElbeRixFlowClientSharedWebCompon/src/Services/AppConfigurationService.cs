/*
 * Supplies app settings to the presenter layer from IConfiguration, returning optional values
 * instead of raw strings.
 */
using Microsoft.Extensions.Configuration;
using ElbeRix.Flow.Client.Presenter.Shared;
using static ElbeRix.Framework.Util.MaybeExtensions;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

public class AppConfigurationService : IAppConfigurationService
{
    private readonly IConfiguration _configuration;

    public AppConfigurationService(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    public ElbeRix.Framework.Util.IMaybe<string> GetServerUrl()
    {
        // Reads the ServerAddress key and converts it with ToMaybeIfNotEmpty.
        return _configuration["ServerAddress"].ToMaybeIfNotEmpty();
    }

    public ElbeRix.Framework.Util.IMaybe<string> GetUserName()
    {
        // No user name comes from configuration; the result is always none.
        return ElbeRix.Framework.Util.Actually.No <string>();
    }
}
