/*
 * Database row for a partner: the id, the length-limited name, version and configuration version
 * columns, and the remaining configuration kept as one serialized string.
 */
using System.ComponentModel.DataAnnotations;

namespace Elberix.Connector.Service.Core.Areas.Partner.DBModel
{
    class Partner
    {
        public Guid Id { get; set; }

        [MaxLength(200)]
        public string Name { get; set; }

        [MaxLength(200)]
        public string Version { get; set; }

        [MaxLength(20)]
        public string ConfigurationVersion { get; set; }

        public string SerializedConfiguration { get; set; }
    }
}
