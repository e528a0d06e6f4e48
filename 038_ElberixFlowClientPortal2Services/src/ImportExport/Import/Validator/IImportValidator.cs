/*
 * Checks an import input and returns the result of that validation.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import.Validator;

public interface IImportValidator
{
    ImportValidationResult Validate(ImportValidationInput input);
}
