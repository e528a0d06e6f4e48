using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers
{
    /// <summary>list of value mapper.</summary>
    public class ListOfValueMapper : IListOfValueMapper
    {
        /// <summary>Gets the old and new ids mapping.</summary>
        /// <value>The old and new ids mapping.</value>
        public IReadOnlyDictionary<Guid, Guid> ListOfValueMapping { get; private set; }

        /// <summary>Load the list of value mappers dictionary.</summary>
        /// <param name="mappers">The list of value mappers.</param>
        public void SetupListOfValueMappers(IDictionary<Guid, Guid> mappers)
        {
            // The given dictionary is wrapped, not copied, so later changes by the caller show
            // through this mapping.
            this.ListOfValueMapping = new ReadOnlyDictionary<Guid, Guid>(mappers);
        }
    }
}
