/*
 * Chooses an export service from a string export type, typed to the base DTO and input.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Export;

public interface IExportServiceFactory
{
    IExportService<BaseExportDto, BaseExportInput> CreateExportServiceBasedOnType(string exportType);
}
