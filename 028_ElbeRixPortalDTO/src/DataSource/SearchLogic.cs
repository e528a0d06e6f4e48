/*
 * How conditions combine; AND, being zero, is what an unset Logic holds.
 */
namespace ElbeRix.Portal.DTO.DataSource
{
    public enum SearchLogic
    {
        AND,
        OR
    }
}
