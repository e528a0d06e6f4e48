/*
 * Init-only record for one job log entry; each of its four properties must be set at construction.
 */
using System;
namespace Elberix.Connector.Service.Core.Areas.Runtime
{
    public record JobLogMessage
    {
        public required DateTime LogTime { get; init; }
        public required string CorrelationId { get; init; }
        public required string PartnerName { get; init; }
        public required string Log { get; init; }
    }
}
