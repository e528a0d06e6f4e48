using Microsoft.Extensions.Configuration;
using Elberix.Connector.Service.Core.Areas.FeatureControl.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.FeatureControl.Services
{
    /// <summary>
    /// Concrete implementation of the <see cref="IFeatureFlagService"/>
    /// </summary>
    internal class FeatureFlagService : IFeatureFlagService
    {
        /// <summary>
        /// Feeds HasGlobalFeature, which reads the "FeatureFlags" section on every call, so
        /// settings changes apply without building a new service.
        /// </summary>
        private readonly IConfiguration configuration;
        private readonly IFeatureFlagRepository featureFlagRepository;
#pragma warning disable IDE0052 // Remove unread private members
        private List<FeatureFlag> featureFlags = new();
#pragma warning restore IDE0052 // Remove unread private members

        /// <summary>
        /// Initializes a new instance of <see cref="FeatureFlagService"/> class.
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="featureFlagRepository"></param>
        public FeatureFlagService(IConfiguration configuration, IFeatureFlagRepository featureFlagRepository)
        {
            this.configuration = configuration;
            this.featureFlagRepository = featureFlagRepository;
        }

        /// <summary>
        /// Runs over the list of enabled feature flags and checks if the specified partner and configuration has the specified flag enabled.
        /// </summary>
        /// <param name="partner"></param>
        /// <param name="configurationId"></param>
        /// <param name="featureName"></param>
        /// <returns></returns>
        private async Task<bool> HasFeature(IPartner partner, Guid configurationId, string featureName, CancellationToken cancellationToken)
        {
            // The flag is looked up again on every call, so a flag removed from the repository
            // turns this check off at once.
            var featureFlag = await featureFlagRepository.GetByNameAsync(featureName, cancellationToken);

            if (featureFlag == null)
            {
                return false;
            }

            // Partners are matched by Id and only the first match is used, so a second entry for
            // the same partner is never consulted.
            var enabledPartner = featureFlag.EnabledPartners.FirstOrDefault(p => p.Partner.Id == partner.Id);

            if (enabledPartner == null)
            {
                return false;
            }

            // An empty EnabledConfigurations list means no configuration of this partner has the
            // flag through this path.
            return enabledPartner.EnabledConfigurations.Any(ec => ec.Id == configurationId);
        }

        /// <summary>
        /// Checks if the specified partner has the specified flag enabled.
        /// </summary>
        /// <param name="partner"></param>
        /// <param name="featureName"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<bool> HasFeature(IPartner partner, string featureName, CancellationToken cancellationToken)
        {
            var featureFlag = await featureFlagRepository.GetByNameAsync(featureName, cancellationToken);

            if (featureFlag is null)
            {
                // A flag unknown to the repository can still be on for everyone through settings.
                return await HasGlobalFeature(featureName, cancellationToken);
            }

            // The settings check comes first, so a partner entry only matters while the setting is
            // false or absent.
            return await HasGlobalFeature(featureName, cancellationToken) || featureFlag.EnabledPartners.Any(ec => ec.Partner.Id == partner.Id);
        }

        /// <summary>
        /// Checks if the feature is enabled globally, for the partner or for the partner's configuration.
        /// </summary>
        /// <param name="partner"></param>
        /// <param name="configurationId"></param>
        /// <param name="flowUser"></param>
        /// <param name="featureName"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<bool> HasFeature(IPartner partner, Guid configurationId, string flowUser, string featureName, CancellationToken cancellationToken)
        {
            // The checks run in order and stop at the first true; the settings key is read up to
            // three times for one answer. flowUser takes no part in the result.
            return await HasGlobalFeature(featureName, cancellationToken) ||
                await HasFeature(partner, featureName, cancellationToken) ||
                await HasFeature(partner, configurationId, featureName, cancellationToken);
        }

        /// <summary>
        /// Checks if the specified flag is enabled in the app configuration.
        /// Currently suported keys (that can be specified in app.json, user-secrets or env. vars.) are: <see cref="WellKnownFeatureFlags"/> member variables.
        /// </summary>
        /// <returns></returns>
        public Task<bool> HasGlobalFeature(string featureName, CancellationToken cancellationToken)
        {
            // A missing key or one that cannot be read as a bool gives false, e.g.
            // "FeatureFlags:unloadAssemblies" set to "true" turns the feature on for all partners.
            return Task.FromResult(configuration.GetValue<bool>($"FeatureFlags:{featureName}"));
        }

        /// <summary>
        /// Returns all feature flags available in the system.
        /// </summary>
        /// <returns>A list of <see cref="FeatureFlag"/> objects containing information about available feature(s).</returns>
        public async Task<List<FeatureFlag>> ListFeatures(CancellationToken cancellationToken)
        {
            var result = await featureFlagRepository.ListAsync(cancellationToken);
            return result.ToList();
        }

        /// <summary>
        /// Returns all available feature flags that's enabled for a specific <see cref="IPartner"/>.
        /// </summary>
        /// <param name="partner"></param>
        /// <returns>A list of <see cref="FeatureFlag"/> objects containing information about enabled feature(s) for the specified <see cref="IPartner"/>.</returns>
        public async Task<List<FeatureFlag>> ListEnabledFeaturesForPartner(IPartner partner, CancellationToken cancellationToken)
        {
            var toReturn = new List<FeatureFlag>();

            // Each flag makes another repository lookup inside HasFeature, so n flags mean n + 1
            // repository calls.
            foreach (var featureFlag in await featureFlagRepository.ListAsync(cancellationToken))
            {
                if (await HasFeature(partner, featureFlag.Name, cancellationToken))
                {
                    toReturn.Add(featureFlag);
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Returns all available feature flags that's enabled for a specific <see cref="IPartner"/> configuration.
        /// </summary>
        /// <param name="partner"></param>
        /// <param name="configurationId"></param>
        /// <param name="flowUser"></param>
        /// <returns>A list of <see cref="FeatureFlag"/> objects containing information about enabled feature(s) for the specified <see cref="IPartner"/> configuration.</returns>
        public async Task<List<FeatureFlag>> ListEnabledFeatures(IPartner partner, Guid configurationId, string flowUser, CancellationToken cancellationToken)
        {
            var toReturn = new List<FeatureFlag>();

            // With three checks for each flag, flags that are on for everyone through settings
            // appear here for every partner and configuration.
            foreach (var featureFlag in await featureFlagRepository.ListAsync(cancellationToken))
            {
                if (await HasFeature(partner, configurationId, flowUser, featureFlag.Name, cancellationToken))
                {
                    toReturn.Add(featureFlag);
                }
            }
            return toReturn;
        }
    }
}
