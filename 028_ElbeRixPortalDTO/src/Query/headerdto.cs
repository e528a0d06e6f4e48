/*
 * Names one result column by code and gives its description text.
 */
namespace ElbeRix.Portal.DTO.Query
{
    public class HeaderDto
    {
        #region Public Properties

        public string ColumnCode { get; set; }

        public string ColumnDescription { get; set; }

        #endregion
    }
}
