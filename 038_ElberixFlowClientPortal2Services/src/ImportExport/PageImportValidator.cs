/*
 * Chain validator that passes as soon as any item has a non-zero Id and a non-empty
 * UniqueIdentifier, and otherwise defers to the next validator.
 */
using System.Linq;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class PageImportValidator : BaseImportValidator
    {
        public PageImportValidator(IImportValidator next) : base(next) { }

        public override ImportValidationResult Validate(ImportValidationInput inputData)
        {
            // Counts all matching items, although only whether at least one exists affects the
            // result.
            int matchCount = inputData.items.Where(item => item.Id != 0 && !string.IsNullOrEmpty(item.UniqueIdentifier)).Count();

            if (matchCount > 0)
            {
                return new ImportValidationResult(true);
            }

            return Next.Validate(inputData);
        }
    }
}
