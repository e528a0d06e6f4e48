/*
 * Sort directions; none is zero, so unset orders read as none.
 */
namespace ElbeRix.Portal.DTO.DataSource
{
    public enum SortOrder
    {
        none,
        asc,
        desc
    }
}
