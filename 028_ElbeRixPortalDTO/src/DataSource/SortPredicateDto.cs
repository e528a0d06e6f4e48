/*
 * One sort instruction: a column code and a direction, none by default.
 */
namespace ElbeRix.Portal.DTO.DataSource
{
    public class SortPredicateDto
    {
        public string Code { get; set; }
        public SortOrder Order { get; set; }
    }
}
