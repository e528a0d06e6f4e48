/*
 * Contract for global variable CRUD, a paginated read, a check that a code exists, and import and
 * export through a separate ImportExport DTO type of the same name.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.GlobalVariable;

namespace ElbeRix.Portal.Services.GlobalVariable
{
    public interface IGlobalVariableService
    {
        IEnumerable<GlobalVariableDto> Get();

        GlobalVariableResultDto Get(PaginationDto paginationDto);

        void Update(GlobalVariableDto globalVariableDto);

        void Add(GlobalVariableDto globalVariableDto);

        void Delete(int id);

        void Import(List<DTO.ImportExport.GlobalVariableDto> globalVariableDtos);

        IEnumerable<DTO.ImportExport.GlobalVariableDto> Export();

        bool Exists(string code);
    }
}
