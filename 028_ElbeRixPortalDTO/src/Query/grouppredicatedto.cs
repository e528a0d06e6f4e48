namespace ElbeRix.Portal.DTO.Query
{
    /// <summary>
    /// Grouping request: Code names the column and Order holds the direction as free text.
    /// </summary>
    public class GroupPredicateDto
    {
        #region Public Properties

        /// <summary>
        /// The table column.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// The order: Desc or Asc.
        /// </summary>
        public string Order { get; set; }

        #endregion
    }
}
