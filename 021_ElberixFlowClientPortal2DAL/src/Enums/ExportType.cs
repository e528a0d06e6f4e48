/*
 * Names three export kinds, with values 0 to 2.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Enums
{
    public enum ExportType
    {
        NavigationItem,
        Portlet,
        Container
    }
}
