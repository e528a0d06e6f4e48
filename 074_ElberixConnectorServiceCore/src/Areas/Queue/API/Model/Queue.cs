/*
 * OData entity for one queue snapshot, keyed by Name through the Key attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace Elberix.Connector.Service.Core.Areas.Queue.API.Model
{
    public class Queue
    {
        [Key]
        public string? Name { get; set; }
        
        public int? Length { get; set; }
        
        public bool AcceptsMessages { get; set; }
    }
}
