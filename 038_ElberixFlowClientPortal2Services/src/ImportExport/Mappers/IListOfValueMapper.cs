/*
 * Declares storing a Guid-to-Guid mapping for lists of values and exposing it read-only
 * afterwards.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers
{
    public interface IListOfValueMapper
    {
        void SetupListOfValueMappers(IDictionary<Guid, Guid> mappers);
        IReadOnlyDictionary<Guid, Guid> ListOfValueMapping { get; }
    }
}
