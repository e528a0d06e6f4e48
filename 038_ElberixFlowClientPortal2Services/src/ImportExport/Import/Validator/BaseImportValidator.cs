/*
 * Base of a chain of import validators. Each one holds the next validator, set at construction,
 * and a subclass may pass on any input it does not settle.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import.Validator;

public abstract class BaseImportValidator : IImportValidator
{
    public BaseImportValidator(IImportValidator next)
    {
        this.Next = next;
    }

    public IImportValidator Next { get; }

    public abstract ImportValidationResult Validate(ImportValidationInput inputData);
}
