/*
 * Abstract resource with an id, a title and a group, all strings.
 */
namespace Elberix.Flow.Client.Portal2.Dto.VisualPlanning
{
    public abstract class ResourceDto
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Group { get; set; }
    }
}
