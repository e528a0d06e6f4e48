using Elberix.Connector.Service.Core.Areas.Partner.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Elberix.Connector.Service.Core.Areas.Management;

namespace Elberix.Connector.Service.Core.Areas.Partner.Repositories;

/// <summary>
/// Implements ICanCacheData, so partners may be cached and ClearCache drops them. GetByIdAsync
/// returns null for an unknown id.
/// </summary>
public interface IPartnerRepository : ICanCacheData
{
	/// <summary>
	/// Gets a partner by its configured ID.
	/// </summary>
	/// <param name="id">The ID of the partner.</param>
	/// <param name="cancellationToken">A cancellation token.</param>
	/// <returns>The partner with the specified ID, or null if it does not exist.</returns>
	Task<IPartner> GetByIdAsync(Guid id, CancellationToken cancellationToken);

	/// <summary>
	/// Lists all partners.
	/// </summary>
	/// <param name="cancellationToken">A cancellation token.</param>
	/// <returns>The collection of partners.</returns>
	Task<IReadOnlyCollection<IPartner>> ListAsync(CancellationToken cancellationToken);

	/// <summary>
	/// Adds a new partner to the database.
	/// </summary>
	/// <param name="obj">The partner to add.</param>
	/// <param name="cancellationToken">A cancellation token.</param>
	/// <returns>The number of records added to the database.</returns>
	Task<int> AddAsync(IPartner obj, CancellationToken cancellationToken);

	/// <summary>
	/// Deletes a partner based on the ID property.
	/// </summary>
	/// <param name="id">The ID of the partner to delete.</param>
	/// <param name="cancellationToken">A cancellation token.</param>
	/// <returns>The number of records deleted from the database.</returns>
	Task<int> DeleteByIdAsync(Guid id, CancellationToken cancellationToken);

	/// <summary>
	/// Deletes a partner.
	/// </summary>
	/// <param name="partner">The partner to delete.</param>
	/// <param name="cancellationToken">A cancellation token.</param>
	/// <returns>The number of records deleted from the database.</returns>
	Task<int> DeleteAsync(IPartner partner, CancellationToken cancellationToken);

	/// <summary>
	/// Updates the specified partner in the database. All fields of all object are updated.
	/// </summary>
	/// <param name="partner">The partner to update.</param>
	/// <param name="cancellationToken">A cancellation token.</param>
	/// <returns>The number of records updated in the database.</returns>
	Task<int> UpdateAsync(IPartner partner, CancellationToken cancellationToken);
}
