/*
 * Database row for one selectable value of a connector's configuration element, with a display
 * name and an optional key.
 */
using System.ComponentModel.DataAnnotations;
using System;

namespace Elberix.Connector.Service.Core.Areas.Configuration.DBModel
{
    public class AllowedValue
    {

        [Key]
        public Guid Id { get; set; }

        public Guid ConnectorId { get; set; }

        public Guid ConfigurationElement { get; set; }

        public string DisplayName { get; set; }

        public string? Key { get; set; }
    }

}
