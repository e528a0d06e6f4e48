/*
 * Declares one validation step that turns an import validation input into a result.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public interface IImportValidator
    {
        ImportValidationResult Validate(ImportValidationInput input);
    }
}
