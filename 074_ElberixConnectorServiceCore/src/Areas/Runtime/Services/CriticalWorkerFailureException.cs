/*
 * An exception type that carries a correlation Guid next to its message and optional inner
 * exception, so a worker failure can be tied back to the work it was handling.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Runtime.Services;

[Serializable]
public class CriticalWorkerFailureException : Exception
{
    /// <summary>
    /// Stays Guid.Empty unless one of the two constructors that take a correlation id is used.
    /// </summary>
    public Guid CorrelationId { get; set; } = Guid.Empty;

    public CriticalWorkerFailureException()
    {
    }

    public CriticalWorkerFailureException(Guid correlationId, string message)
        : base(message) =>
        CorrelationId = correlationId;

    public CriticalWorkerFailureException(string message)
        : base(message)
    { }

    public CriticalWorkerFailureException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    public CriticalWorkerFailureException(Guid correlationId, string message, Exception exception)
        : base(message, exception)
    {
        CorrelationId = correlationId;
    }
}
