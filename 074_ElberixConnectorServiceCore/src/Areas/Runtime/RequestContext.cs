using System;
using System.Threading;
using Elberix.Connector.Service.Core.Areas.Partner.Model;

namespace Elberix.Connector.Service.Core.Areas.Runtime;

/// <summary>
/// The Core implementation of IRequestContext.
/// </summary>
public class RequestContext : IRequestContext
{
    /// <summary>
    /// The message correlation id.
    /// </summary>
    public Guid CorrelationId { get; set; }
    /// <summary>
    /// The partner on the other side of the exchange.
    /// </summary>
    public IPartner Partner { get; set; } = null!;
    /// <summary>
    /// Unique identifier for the relaying Connector.
    /// </summary>
    public Guid ConnectorId { get; set; }
    /// <summary>
    /// Custom descriptive environmental string indicating which environment or server the 
    /// relaying Connector is running on.
    /// </summary>
    public string? Environment { get; set; }
    /// <summary>
    /// Creation time of the context.
    /// </summary>
    public DateTime Created { get; set; }

    /// <summary>
    /// The propagated cancellation token.
    /// </summary>
    public CancellationToken CancellationToken { get; set; } = CancellationToken.None;
}
