/*
 * Base for a chain of import validators: each one holds the next validator it may hand input to,
 * and each subclass decides whether to pass input on.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public abstract class BaseImportValidator : IImportValidator
    {
        public BaseImportValidator(IImportValidator next)
        {
            Next = next;
        }

        public IImportValidator Next { get; }

        public abstract ImportValidationResult Validate(ImportValidationInput inputData);
    }
}
