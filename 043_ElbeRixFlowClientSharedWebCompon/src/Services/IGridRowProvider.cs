/*
 * Remembers a rows-per-page count for each Guid id, with one call clearing every stored count.
 */
using System;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services
{
    public interface IGridRowProvider
    {
        int GetRowsPerPage(Guid id);

        void PutRowsPerPage(Guid id, int rowsPerPage);

        void ClearRowsPerPage();
    }
}
