/*
 * Names the column code to group by and its order, which is none when unset.
 */
namespace ElbeRix.Portal.DTO.DataSource
{
    public class GroupPredicateDto
    {
        public string Code { get; set; }
        public SortOrder Order { get; set; }
    }
}
