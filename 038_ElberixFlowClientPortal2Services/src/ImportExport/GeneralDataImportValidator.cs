/*
 * Chain validator that fails when the input or its item list is missing or empty, and otherwise
 * defers to the next validator.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class GeneralDataImportValidator : BaseImportValidator
    {
        public GeneralDataImportValidator(IImportValidator next) : base(next) { }

        public override ImportValidationResult Validate(ImportValidationInput inputData)
        {
            // The null-conditional also covers a null inputData, not just a null item list.
            if (inputData?.items == null || inputData.items.Count == 0)
            {
                return new ImportValidationResult(false, "Selected file can not be parsed, or does not contain any data.");
            }

            return Next.Validate(inputData);
        }
    }
}
