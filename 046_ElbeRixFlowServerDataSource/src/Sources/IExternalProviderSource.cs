/*
 * Declares listing, saving and deleting external providers, where saving returns a nullable bool.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    public interface IExternalProviderSource
    {
        IEnumerable<SharedExternalProvider> GetExternalProviders();

        bool? SaveExternalProvider(SharedExternalProvider sharedExternalProvider);

        void DeleteExternalProvider(SharedExternalProvider sharedExternalProvider);
    }
}
