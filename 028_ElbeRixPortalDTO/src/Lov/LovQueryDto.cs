using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.Lov
{
    /// <summary>
    /// Carries LOV query name and filtering parameters
    /// </summary>
    public class LovQueryDto
    {
        /// <summary>
        /// LOV Unique code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Filter, where the key is a query parameter and value the value
        /// </summary>
        public Dictionary<string, string> RowFilter { get; set; }
    }
}
