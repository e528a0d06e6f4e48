/*
 * A list of global variables with a Total count; the list starts empty, and Total is set
 * separately, so it can differ from the list's count.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.GlobalVariable
{
    public class GlobalVariableResultDto
    {
        public int Total { get; set; }
        public List<GlobalVariableDto> GlobalVariables { get; set; }

        public GlobalVariableResultDto()
        {
            GlobalVariables = new List<GlobalVariableDto>();
        }
    }
}
