/*
 * Contract for exporting aggregates: builds the export set with CreateExportData, serializes it
 * with GetSerializedExportData, and answers queries for associated lists of values, data,
 * connectors, workflows and translations. T is covariant, so the factory can return one base-typed
 * service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Export;

public interface IExportService<out T, TAggregate>
{
    IQueryable<T> GetMany(IList<TAggregate> items);
    IList<LovDto> GetAssociatedListOfValues();
    IList<string> GetAssociatedData(AssociatedDataType associatedDataType);
    Task<List<ConnectorExportDto>> GetAssociatedConnectors(System.Guid sittingKey, string user, string languageCode);
    Task<List<WorkflowExportDto>> GetAssociatedWorkflows(System.Guid sittingKey, string user, string languageCode);
    IEnumerable<TranslationExportDto> GetAssociatedTranslations(IEnumerable<int> navigationItemIds);
    void CreateExportData(IList<TAggregate> items);
    string GetSerializedExportData();
}
