/*
 * Names the columns holding a dependency's id, predecessor, successor and type.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Common
{
    public class DependenciesDataSource
    {
        public string DependencyIdColumnName { get; set; }
        public string PredecessorIdColumnName { get; set; }
        public string SuccessorIdColumnName { get; set; }
        public string TypeColumnName { get; set; }
    }
}
