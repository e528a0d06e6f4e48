/*
 * Global variable entry carrying only its Code string.
 */
using Utf8Json;

namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    public class GlobalVariableDto
    {
        public string Code { get; set; }
    }
}
