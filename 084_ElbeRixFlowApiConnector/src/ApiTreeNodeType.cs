/*
 * Node kinds of an API tree: folders, query folders and queries.
 */
namespace ElbeRix.Flow.ApiConnector
{
    public enum ApiTreeNodeType
    {
        Folder = 0,
        QueryFolder = 1,
        Query = 2
    }
}
