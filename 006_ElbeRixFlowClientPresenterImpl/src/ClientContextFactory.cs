/*
 * Creates a new ClientContext on each call, sharing one JSON writer instance and the client type
 * given at construction.
 */
using ElbeRix.Flow.Client.Presenter.Settings;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class ClientContextFactory(ISettings settings, ClientType clientType) : IClientContextFactory
{
    public IClientContext CreateContext()
    {
        // The lambda reads settings.LanguageCode each time it is invoked, so a language change
        // after creation is still seen.
        return new ClientContext(JsonDotNetWriter.Instance, () => settings.LanguageCode, clientType);
    }
}
