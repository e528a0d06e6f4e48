/*
 * Holds headers of type T, lists those requested for input or output, and indexes them by a header
 * instance.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.Rest.Configuration.Headers
{
    public interface IHeaderContainer<T> where T : Header
    {
        IEnumerable<T> AllHeaders { get; }

        IEnumerable<T> RequestedToBeIncludedInOutput { get; }

        IEnumerable<T> RequestedToBeIncludedInInput { get; }

        T this[T header] { get; set; }
    }
}
