using Elberix.Connector.Service.Core.Areas.FeatureControl.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.FeatureControl.Services
{
	/// <summary>
	/// Two levels of check: per partner, and per configuration with the partner as fallback.
	/// HasGlobalFeature ignores partners entirely.
	/// </summary>
	public interface IFeatureFlagService
	{
		/// <summary>
		/// Check if the partner has a feature enabled.
		/// </summary>
		/// <param name="partner">The partner of interest.</param>
		/// <param name="featureName">The name of the feature to check.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>True, if the feature is enabled. False otherwise.</returns>
		Task<bool> HasFeature(IPartner partner, string featureName, CancellationToken cancellationToken);

		/// <summary>
		/// Check if the partner have a feature enabled for a configuration or a partner as fallback.
		/// </summary>
		/// <param name="partner">The partner of interest.</param>
		/// <param name="configurationId">The id of the configuration of interest.</param>
		/// <param name="featureName">The name of the feature to check.</param>
		/// <param name="flowUser">The name of the Flow user currently executing the operation. Might be blank if the relevant parent operation is of type relay.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>True, if the feature is enabled. False otherwise.</returns>
		Task<bool> HasFeature(IPartner partner, Guid configurationId, string flowUser, string featureName, CancellationToken cancellationToken);

		/// <summary>
		/// Check if a general, not connected to a partner, feature is enabled.
		/// </summary>
		/// <param name="featureName">The name of the feature to check.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>True, if the feature is enabled. False otherwise.</returns>
		Task<bool> HasGlobalFeature(string featureName, CancellationToken cancellationToken);

		/// <summary>
		/// Lists all feature flags
		/// </summary>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>The collection of feature flags.</returns>
		Task<List<FeatureFlag>> ListFeatures(CancellationToken cancellationToken);

		/// <summary>
		/// Lists all enabled feature flags by partner
		/// </summary>
		/// <param name="partner">The partner of interest.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>The collection of feature flags.</returns>
		Task<List<FeatureFlag>> ListEnabledFeaturesForPartner(IPartner partner, CancellationToken cancellationToken);

		/// <summary>
		/// Lists all enabled feature flags by partner and configuration
		/// </summary>
		/// <param name="partner">The partner of interest.</param>
		/// <param name="configurationId">The id of the configuration of interest.</param>
		/// <param name="flowUser">The name of the Flow user currently executing the operation. Might be blank if the relevant parent operation is of type relay.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>The collection of feature flags.</returns>
		Task<List<FeatureFlag>> ListEnabledFeatures(IPartner partner, Guid configurationId, string flowUser, CancellationToken cancellationToken);
	}
}
