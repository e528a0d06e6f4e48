/*
 * Accepts the import at once if any item looks like a saved page, with a nonzero Id and a
 * non-empty unique identifier. Otherwise it defers to the next validator.
 */
using System.Linq;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import.Validator;

public class PageImportValidator : BaseImportValidator
{
    public PageImportValidator(IImportValidator next) : base(next)
    {

    }

    public override ImportValidationResult Validate(ImportValidationInput inputData)
    {
        // Items without an Id or an identifier are left out of the count. For example, one page
        // with Id 5 and an identifier gives a count of 1.
        var page = inputData.items.Where(item => item.Id != 0 && !string.IsNullOrEmpty(item.UniqueIdentifier)).Count();

        if (page > 0)
        {
            return new ImportValidationResult(true);
        }

        return Next.Validate(inputData);
    }
}
