/*
 * Holds the data source kind names Workflow and Database, each equal to its field name.
 */
namespace Elberix.Flow.Client.Portal2.Dto
{
    public class DatasourceTypeDto
    {
        public static string Workflow = nameof(Workflow);
        public static string Database = nameof(Database);
    }
}
