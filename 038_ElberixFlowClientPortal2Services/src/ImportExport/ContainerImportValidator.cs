/*
 * Validator that rejects input whose selected page id is zero and otherwise passes. It never calls
 * Next, even when one is supplied.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class ContainerImportValidator : BaseImportValidator
    {
        /// <summary>
        /// Leaves Next null; Validate does not read it.
        /// </summary>
        public ContainerImportValidator() : base(null) { }

        public ContainerImportValidator(IImportValidator next) : base(next) { }

        public override ImportValidationResult Validate(ImportValidationInput inputData)
        {
            if (inputData.selectedPageId == 0)
            {
                return new ImportValidationResult(false, "Selected/Active Page Id is not valid!");
            }

            return new ImportValidationResult(true);
        }
    }
}
