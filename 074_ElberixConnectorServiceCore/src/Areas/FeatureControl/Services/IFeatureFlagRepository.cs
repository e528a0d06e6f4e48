using Elberix.Connector.Service.Core.Areas.FeatureControl.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.FeatureControl.Services
{
	/// <summary>
	/// Write methods return affected row counts, so 0 means nothing was stored or matched.
	/// GetByNameAsync returns null, not an exception, for an unknown name.
	/// </summary>
	public interface IFeatureFlagRepository
	{
		/// <summary>
		/// Get a FF configuration by name.
		/// </summary>
		/// <param name="name">The name of the FF.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>The FF or null if no FF by the specified name exists</returns>
		Task<FeatureFlag> GetByNameAsync(string name, CancellationToken cancellationToken);

		/// <summary>
		/// List All FF
		/// </summary>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>A collection of all feature control configurations.</returns>
		Task<IReadOnlyCollection<FeatureFlag>> ListAsync(CancellationToken cancellationToken);

		/// <summary>
		/// Add a new feature control configuration to the current connector.
		/// </summary>
		/// <param name="obj">The data to add.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>The number of records added to the database.</returns>
		Task<int> AddAsync(FeatureFlag obj, CancellationToken cancellationToken);

		/// <summary>
		/// Delete a feature-control configuration.
		/// </summary>
		/// <param name="obj">The data to delete.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>The number of records deleted from the database.</returns>
		Task<int> DeleteAsync(FeatureFlag obj, CancellationToken cancellationToken);

		/// <summary>
		/// Updates the specified feature configuration in the database.
		/// </summary>
		/// <param name="obj">The feature configuration to update.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>The number of records updated in the database.</returns>
		Task<int> UpdateAsync(FeatureFlag obj, CancellationToken cancellationToken);

		/// <summary>
		/// Removes configuration specific feature flags
		/// </summary>
		/// <param name="configurationId">The id of the configuration for which specific feature flags should be removed.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		Task RemoveConfigurationAsync(Guid configurationId, CancellationToken cancellationToken);
	}
}
