namespace ElbeRix.Portal.DTO.Query
{
    public class SortPredicateDto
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
