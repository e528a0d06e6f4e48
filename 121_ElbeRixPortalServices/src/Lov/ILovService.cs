/*
 * Contract for Lov CRUD by id, plus an unpaginated list and a paginated read.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.Lov;

namespace ElbeRix.Portal.Services.Lov
{
    public interface ILovService
    {
        IList<LovDto> Get();

        LovResultDto Get(PaginationDto paginationDto);

        void Update(LovDto lovDto);

        void Add(LovDto lovDto);

        void Delete(int id);
    }
}
