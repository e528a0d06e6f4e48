/*
 * Final link of the chain: it never calls Next and accepts the import only when a page is
 * selected.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import.Validator;

public class ContainerImportValidator : BaseImportValidator
{
    public ContainerImportValidator() : base(null)
    {

    }

    public ContainerImportValidator(IImportValidator next) : base(next)
    {

    }

    public override ImportValidationResult Validate(ImportValidationInput inputData)
    {
        // A page Id of 0 means there is no target page, so the import is rejected.
        if (inputData.selectedPageId == 0)
        {
            return new ImportValidationResult(false, "Selected/Active Page Id is not valid!");
        }

        return new ImportValidationResult(true);
    }
}
