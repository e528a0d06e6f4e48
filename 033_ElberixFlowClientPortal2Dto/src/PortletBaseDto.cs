/*
 * Shared portlet fields: an int id, an order, a title, a unique identifier and the portlet type as
 * text.
 */
namespace Elberix.Flow.Client.Portal2.Dto
{
    public class PortletBaseDto
    {
        public int Id { get; set; }
        public int OrderId { get; set; }
        public string Title { get; set; }
        public string UniqueIdentifier { get; set; }
        public string PortletType { get; set; }
    }
}
