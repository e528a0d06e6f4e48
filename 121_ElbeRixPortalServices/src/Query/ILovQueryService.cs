/*
 * Contract that returns Lov query result values for a query DTO within a web session.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Portal.DTO.Lov;

namespace ElbeRix.Portal.Services.Query
{
    public interface ILovQueryService
    {
        IEnumerable<LovQueryResultDto> GetValues(LovQueryDto lovQueryDto, IWebSession session);
    }
}
