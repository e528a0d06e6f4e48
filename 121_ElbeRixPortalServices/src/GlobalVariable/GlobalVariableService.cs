/*
 * Reads, pages, adds, updates, deletes, imports and exports global variables through the
 * repository on PortalUnitOfWork. The static AutoMapper Mapper converts between entities and DTOs.
 * The paged Get builds one query that is filtered, sorted and paged for the rows, and a second
 * query with only the same filter for the total. Update, Add and Delete commit at once. Import
 * adds entities without calling Commit itself.
 */
namespace ElbeRix.Portal.Services.GlobalVariable
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using AutoMapper;

    using ElbeRix.Portal.DAL.Repositories;
    using ElbeRix.Portal.DTO;
    using ElbeRix.Portal.DTO.GlobalVariable;
    using ElbeRix.Portal.Misc.Extensions;

    /// <summary>
    /// Defines the <see cref="GlobalVariableService" />
    /// </summary>
    public class GlobalVariableService : IGlobalVariableService
    {
        /// <summary>
        /// Defines the portalUnitOfWork
        /// </summary>
        private readonly PortalUnitOfWork portalUnitOfWork;

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalVariableService"/> class.
        /// </summary>
        /// <param name="portalUnitOfWork">The portalUnitOfWork<see cref="PortalUnitOfWork"/></param>
        public GlobalVariableService(
            PortalUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        /// <summary>
        /// The Get
        /// </summary>
        /// <returns>The <see cref="IEnumerable{GlobalVariableDto}"/></returns>
        public IEnumerable<GlobalVariableDto> Get()
        {
            // AsEnumerable moves the mapping to memory, after the repository query has been
            // enumerated.
            return this.portalUnitOfWork.GlobalVariableRepository.Get()
                .AsEnumerable().Select(Mapper.Map<GlobalVariableDto>);
        }

        /// <summary>
        /// The Get
        /// </summary>
        /// <param name="paginationDto">The paginationDto<see cref="PaginationDto"/></param>
        /// <returns>The <see cref="GlobalVariableResultDto"/></returns>
        public GlobalVariableResultDto Get(PaginationDto paginationDto)
        {
            // When paginationDto is null, GlobalVariables keeps whatever default the result type
            // gives it, and only Total is filled: the count of all variables.
            var result = new GlobalVariableResultDto();
            var globalVariableQuery = this.portalUnitOfWork.GlobalVariableRepository.Get();

            if (paginationDto != null)
            {
                if (!paginationDto.Search.IsNullOrEmpty())
                {
                    // Only the first search entry is used, as a case-insensitive substring match
                    // on Code.
                    globalVariableQuery = globalVariableQuery.Where(x => x.Code.ToLower().Contains(paginationDto.Search[0].Value.ToLower()));
                }

                // Only the first sort entry counts, and it always sorts by Code. With no sort
                // entry, no ordering is applied before Skip and Take.
                if (paginationDto.Sort != null && paginationDto.Sort.Count > 0 && paginationDto.Sort[0].Order == DTO.DataSource.SortOrder.desc)
                {
                    globalVariableQuery = globalVariableQuery.OrderByDescending(x => x.Code);
                }
                else if (paginationDto.Sort != null && paginationDto.Sort.Count > 0 && paginationDto.Sort[0].Order == DTO.DataSource.SortOrder.asc)
                {
                    globalVariableQuery = globalVariableQuery.OrderBy(x => x.Code);
                }

                // For example, Skip 20 and Take 10 return the 21st to 30th rows of the filtered,
                // sorted query.
                globalVariableQuery = globalVariableQuery
                    .Skip(paginationDto.Skip)
                    .Take(paginationDto.Take);

                result.GlobalVariables = globalVariableQuery.AsEnumerable().Select(Mapper.Map<GlobalVariableDto>).ToList();
            }

            // This is a fresh query with the same search filter but no sort or paging. Total is
            // therefore the full match count. With 45 matches and Take 10, Total is still 45.
            var query = this.portalUnitOfWork.GlobalVariableRepository.Get();
            if (paginationDto != null && !paginationDto.Search.IsNullOrEmpty())
            {
                query = query.Where(x => x.Code.ToLower().Contains(paginationDto.Search[0].Value.ToLower()));
            }

            result.Total = query.Count();
            return result;
        }

        /// <summary>
        /// The Update
        /// </summary>
        /// <param name="globalVariableDto">The globalVariableDto<see cref="GlobalVariableDto"/></param>
        public void Update(GlobalVariableDto globalVariableDto)
        {
            var globalVariable = Mapper.Map<DAL.Entities.Portal.GlobalVariable>(globalVariableDto);

            this.portalUnitOfWork.GlobalVariableRepository.Update(globalVariable);
            this.portalUnitOfWork.Commit();
        }

        /// <summary>
        /// The Add
        /// </summary>
        /// <param name="globalVariableDto">The globalVariableDto<see cref="GlobalVariableDto"/></param>
        public void Add(GlobalVariableDto globalVariableDto)
        {
            // Reset is applied to the incoming DTO before mapping, so the new entity is built from
            // the reset state.
            globalVariableDto.Reset();
            var globalVariable = Mapper.Map<DAL.Entities.Portal.GlobalVariable>(globalVariableDto);

            this.portalUnitOfWork.GlobalVariableRepository.Add(globalVariable);
            this.portalUnitOfWork.Commit();
        }

        /// <summary>
        /// The Delete
        /// </summary>
        /// <param name="id">The id<see cref="int"/></param>
        public void Delete(int id)
        {
            // The entity found by GetById is passed straight to Delete, and the removal is
            // committed at once.
            var globalVariable = this.portalUnitOfWork.GlobalVariableRepository.GetById(id);
            this.portalUnitOfWork.GlobalVariableRepository.Delete(globalVariable);
            this.portalUnitOfWork.Commit();
        }

        /// <summary>
        /// The Import
        /// </summary>
        /// <param name="globalVariableDtos">The globalVariableDtos<see cref="List{T}"/></param>
        public void Import(List<DTO.ImportExport.GlobalVariableDto> globalVariableDtos)
        {
            foreach (var globalVariable in globalVariableDtos.Select(Mapper.Map<DAL.Entities.Portal.GlobalVariable>))
            {
                // Items whose Code already exists in the repository are skipped. The comparison
                // here is exact, while Exists below ignores case.
                if (this.portalUnitOfWork.GlobalVariableRepository.Get().Any(x => x.Code == globalVariable.Code))
                {
                    continue;
                }

                this.portalUnitOfWork.GlobalVariableRepository.Add(globalVariable);
            }
        }

        /// <summary>
        /// The Export
        /// </summary>
        /// <returns>The <see cref="IEnumerable{T}"/></returns>
        public IEnumerable<DTO.ImportExport.GlobalVariableDto> Export()
        {
            return this.portalUnitOfWork.GlobalVariableRepository.Get()
                .AsEnumerable().Select(Mapper.Map<DTO.ImportExport.GlobalVariableDto>);
        }

        /// <summary>
        /// The Exists
        /// </summary>
        /// <param name="code">The code<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool Exists(string code)
        {
            // True when at least one stored Code equals the given code, ignoring case.
            return this.portalUnitOfWork.GlobalVariableRepository.Get().Count(x => x.Code.ToLower() == code.ToLower()) > 0;
        }
    }
}
