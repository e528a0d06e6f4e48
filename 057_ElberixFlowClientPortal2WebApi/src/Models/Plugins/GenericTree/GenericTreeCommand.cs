/*
 * Generic tree plugin request that extends the paginable data source input with string settings
 * for id, parent node, node, title and has-children. It also adds a show-root flag and a start
 * value.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Plugins.GenericTree
{
    public class GenericTreeCommand : PaginableDataSourceExecutionDto
    {
        public string Id { get; set; }

        public string ParentNode { get; set; }

        public string Node { get; set; }

        public string Title { get; set; }

        public string HasChildren { get; set; }

        public bool ShowRoot { get; set; }

        public string StartValue { get; set; }
    }
}
