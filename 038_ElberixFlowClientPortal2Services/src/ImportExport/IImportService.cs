/*
 * Declares adding one item, with an optional parent id and an order that defaults to zero,
 * returning T1.
 */
namespace Elberix.Flow.Client.Portal2.Services.ImportExport;

public interface IImportService<in T, out T1>
{
    T1 Add(T navigationItemExportDto, int? parentId = null, int orderId = 0);
}
