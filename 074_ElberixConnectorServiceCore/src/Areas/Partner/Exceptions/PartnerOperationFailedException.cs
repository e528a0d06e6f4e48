using Elberix.Connector.Service.Core.Areas.Configuration.Exceptions;

namespace Elberix.Connector.Service.Core.Areas.Partner.Exceptions
{
    /// <summary>
    /// A failed partner operation. CorrelationId stays Guid.Empty unless a constructor taking one
    /// is used, so Empty means no operation was linked.
    /// </summary>
    public class PartnerOperationFailedException : Exception
    {
        /// <summary>
        ///     The correlation id related to the operation
        /// </summary>
        public Guid CorrelationId { get; set; } = Guid.Empty;

        public PartnerOperationFailedException() { }

        /// <summary>
        ///     Exception carrying the correlationId of the failed operation
        /// </summary>
        /// <param name="correlationId">The correlationId of the transaction</param>
        public PartnerOperationFailedException(Guid correlationId, string message) : base(message) => CorrelationId = correlationId;

        public PartnerOperationFailedException(string message) : base(message) { }

        public PartnerOperationFailedException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        ///     Exception carrying the correlationId of the failed operation
        /// </summary>
        /// <param name="correlationId">The correlationId of the transaction</param>
        public PartnerOperationFailedException(Guid correlationId, string message, Exception exception) : base(message, exception) => CorrelationId = correlationId;
    }
}
