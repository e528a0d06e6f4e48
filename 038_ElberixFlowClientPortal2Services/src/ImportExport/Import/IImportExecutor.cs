/*
 * Adds a batch of items, optionally under a parent id.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import;

public interface IImportExecutor<T>
{
    void AddMany(IList<T> items, int? parentId = null);
}
