/*
 * Declares adding many items in one call, optionally under a parent id that defaults to null.
 */
namespace Elberix.Flow.Client.Portal2.Services.ImportExport;

public interface IImportExecutor<T>
{
    void AddMany(IList<T> items, int? parentId = null);
}
