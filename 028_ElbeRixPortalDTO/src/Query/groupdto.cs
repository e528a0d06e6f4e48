/*
 * Holds the rows grouped under one grouping column code and its value.
 */
namespace ElbeRix.Portal.DTO.Query
{
    using System.Collections.Generic;

    public class GroupDto
    {
        #region Constructors and Destructors

        public GroupDto()
        {
            // The list starts empty, so callers can add rows without a null check.
            Rows = new List<RowDto>();
        }

        #endregion

        #region Public Properties

        public string GroupCode { get; set; }

        public string GroupValue { get; set; }

        public List<RowDto> Rows { get; set; }

        #endregion
    }
}
