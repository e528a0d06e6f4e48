/*
 * First check of the chain: it rejects missing or empty input and otherwise passes the same input
 * on to the next validator.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import.Validator;

public class GeneralDataImportValidator : BaseImportValidator
{
    public GeneralDataImportValidator(IImportValidator next) : base(next)
    {

    }

    public override ImportValidationResult Validate(ImportValidationInput inputData)
    {
        // The null check on inputData comes first, so the items check never runs against a null
        // input.
        if (inputData == null || inputData.items == null || inputData.items.Count == 0)
        {
            return new ImportValidationResult(false, "Selected file can not be parsed, or does not contain any data.");
        }

        return Next.Validate(inputData);
    }
}
