/*
 * One portal property, made up of an int id, a key string and a value string.
 */
using Elberix.Flow.Client.Portal2.Dto.Settings;

namespace Elberix.Flow.Client.Portal2.Dto.Settings
{
    public class PortalPropertyDto
    {
        public int Id { get; set; }
        public string PropertyKey { get; set; }
        public string PropertyValue { get; set; }
    }
}
