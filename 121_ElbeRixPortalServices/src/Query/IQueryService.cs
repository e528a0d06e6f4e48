/*
 * Declares one lookup that returns connector ids as integers, with no arguments to narrow them.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DAL.Entities.Flow;
using ElbeRix.Portal.DTO.Query;

namespace ElbeRix.Portal.Services.Query
{
    public interface IQueryService
    {
        IEnumerable<int> GetConnectorIds();
    }
}
