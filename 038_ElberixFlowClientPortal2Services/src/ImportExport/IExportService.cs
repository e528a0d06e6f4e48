/*
 * Declares the export side for one aggregate type: CreateExportData takes the selected items and
 * GetSerializedExportData returns the export as a string, with lookups for associated lists of
 * values, data, connectors, workflows and translations. T is covariant, so a service over a
 * derived DTO type can be used as one over BaseExportDto.
 */
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public interface IExportService<out T, TAggregate>
    {
        IQueryable<T> GetMany(IList<TAggregate> items);
        IList<LovDto> GetAssociatedListOfValues();
        IList<string> GetAssociatedData(AssociatedDataType associatedDataType);
        Task<List<ConnectorExportDto>> GetAssociatedConnectors(Guid sittingKey, string user, string languageCode);
        Task<List<WorkflowExportDto>> GetAssociatedWorkflows(Guid sittingKey, string user, string languageCode);
        IEnumerable<TranslationExportDto> GetAssociatedTranslations(IEnumerable<int> navigationItemIds);
        void CreateExportData(IList<TAggregate> items);
        string GetSerializedExportData();
    }
}
