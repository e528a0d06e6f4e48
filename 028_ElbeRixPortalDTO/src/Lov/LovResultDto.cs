using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.Lov
{
    /// <summary>
    /// Result of a LOV query. Contains only matching LOVs.
    /// </summary>
    public class LovResultDto
    {
        /// <summary>
        /// Initializes a new empty instance of the LovResultDto class
        /// </summary>
        public LovResultDto()
        {
            // Starts as an empty list, so callers can add to it or count it without a null check.
            Lovs = new List<LovDto>();
        }

        /// <summary>
        /// Total LOVs matching the query
        /// </summary>
        public int Total { get; set; }
        
        /// <summary>
        /// Actual matching LOVs
        /// </summary>
        public List<LovDto> Lovs { get; set; }
    }
}
