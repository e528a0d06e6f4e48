/*
 * Adds one exported item at an optional parent and order position.
 */
namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import;

public interface IImportService<in T, out T1>
{
    T1 Add(T navigationItemExportDto, int? parentId = null, int orderId = 0);
}
