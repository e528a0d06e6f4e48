/*
 * Exposes stored queries as a read-only entity service. Get loads every entry from the unit of
 * work's QueryRepository and maps each one to QueryDto with the static AutoMapper Mapper, while
 * Add, Update and Delete throw NotSupportedException.
 */
namespace ElbeRix.Portal.Services.Query;

using System.Collections.Generic;
using System.Linq;

using AutoMapper;

using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO.DataSource;

public class QueryService : IEntityService<DTO.DataSource.QueryDto>
{
    private readonly PortalUnitOfWork _portalUnitOfWork;

    public QueryService(PortalUnitOfWork portalUnitOfWork)
    {
        _portalUnitOfWork = portalUnitOfWork ?? throw new System.ArgumentNullException(nameof(portalUnitOfWork));
    }

    public int Add(QueryDto pluginBaseDto)
    {
        throw new System.NotSupportedException();
    }

    public void Update(int id, QueryDto dto)
    {
        throw new System.NotSupportedException();
    }

    public void Delete(int id)
    {
        throw new System.NotSupportedException();
    }

    public IList<QueryDto> Get()
    {
        return _portalUnitOfWork.QueryRepository.Get().Select(Mapper.Map<QueryDto>).ToList();
    }
}
