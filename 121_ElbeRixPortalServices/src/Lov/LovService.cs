/*
 * Provides a paged listing plus add, update and delete for Lov entities, mapping between entities
 * and LovDto through AutoMapper. Each write maps or loads the entity, passes it to LovRepository
 * and commits the unit of work at once. The paged Get filters and sorts by Code and counts the
 * matches separately, so the caller gets one page and the total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.Lov;
using ElbeRix.Portal.Misc.Extensions;

namespace ElbeRix.Portal.Services.Lov
{
  public class LovService : ILovService
  {
    private readonly PortalUnitOfWork _portalUnitOfWork;

    public LovService(PortalUnitOfWork portalUnitOfWork)
    {
      if (portalUnitOfWork == null)
        throw new ArgumentNullException("portalUnitOfWork");

      _portalUnitOfWork = portalUnitOfWork;
    }

    public LovResultDto Get(PaginationDto paginationDto)
    {
      var result = new LovResultDto();

      var query = _portalUnitOfWork.LovRepository.Get();

      if (paginationDto != null)
      {
          // Only the first search entry is used, matched case-insensitively as a substring of
          // Code.
          if (!paginationDto.Search.IsNullOrEmpty())
          {
              query = query.Where(x => x.Code.ToLower().Contains(paginationDto.Search[0].Value.ToLower()));
          }

          // With no sort entry, no ordering is added and rows keep the repository's order.
          if (paginationDto.Sort != null && paginationDto.Sort.Count > 0
              && paginationDto.Sort[0].Order == DTO.DataSource.SortOrder.desc)
          {
              query = query.OrderByDescending(x => x.Code);
          }
          else if (paginationDto.Sort != null && paginationDto.Sort.Count > 0
                   && paginationDto.Sort[0].Order == DTO.DataSource.SortOrder.asc)
          {
              query = query.OrderBy(x => x.Code);
          }

          // For example, Skip 20 and Take 10 return rows 21 to 30 of the filtered, sorted set.
          query = query.Skip(paginationDto.Skip).Take(paginationDto.Take);

          // Lovs is assigned only when paginationDto is given; otherwise only Total is filled.
          result.Lovs = query.Select(Mapper.Map<LovDto>).ToList();
      }

      // Total comes from a fresh query with the same search filter but no paging, so it counts all
      // matches, not just the page.
      var countQuery = _portalUnitOfWork.LovRepository.Get();

      if (paginationDto != null && !paginationDto.Search.IsNullOrEmpty())
      {
          countQuery = countQuery.Where(x => x.Code.ToLower().Contains(paginationDto.Search[0].Value.ToLower()));
      }

      var countTotal = countQuery.Count();
      result.Total = countTotal;
      return result;
    }

    public void Update(LovDto lovDto)
    {
      var lov = Mapper.Map<ElbeRix.Portal.DAL.Entities.Portal.Lov>(lovDto);

      _portalUnitOfWork.LovRepository.Update(lov);
      _portalUnitOfWork.Commit();
    }

    public void Add(LovDto lovDto)
    {
      // Reset runs on the DTO before mapping, so the new entity is built from the reset state.
      lovDto.Reset();
      var lov = Mapper.Map<ElbeRix.Portal.DAL.Entities.Portal.Lov>(lovDto);

      _portalUnitOfWork.LovRepository.Add(lov);
      _portalUnitOfWork.Commit();
    }

    public void Delete(int id)
    {
      var lov = _portalUnitOfWork.LovRepository.GetById(id);

      _portalUnitOfWork.LovRepository.Delete(lov);
      _portalUnitOfWork.Commit();
    }

    public IList<LovDto> Get()
    {
      // The first ToList loads the entities, so the AutoMapper mapping runs in memory.
      return _portalUnitOfWork.LovRepository.Get()
        .ToList()
        .Select(Mapper.Map<LovDto>)
        .ToList();
    }
  }
}
