/*
 * Names the columns holding a resource's id, title and group.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Common;

public class ResourcesDataSource
{
    public string ResourceIdColumnName { get; set; }
    public string ResourceTitleColumnName { get; set; }
    public string ResourceGroupColumnName { get; set; }
}
