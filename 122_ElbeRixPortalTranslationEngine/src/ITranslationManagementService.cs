/*
 * Declares synchronizing translations for a flow session, importing from a stream, and exporting a
 * paginated selection as a string.
 */
using System.IO;
using ElbeRix.Flow.Client;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.TranslationEngine
{
    public interface ITranslationManagementService
    {
        void Synchronize(IFlowSession flowSession);

        void Import(Stream stream);

        string Export(PaginationDto paginationDto);
    }
}
