/*
 * Adds a version string of at most 50 characters and a serialized configuration text to the
 * configuration row base.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Elberix.Connector.Shared.Configuration.Model;
using Microsoft.AspNetCore.DataProtection;

namespace Elberix.Connector.Service.Core.Areas.Configuration.DBModel
{
    public abstract class SimpleConnectorConfigurationBase<T> : ConnectorConfigurationBase<T> where T : ConnectorConfigurationBase, new()
    {
        [MaxLength(50)]
        public string Version { get; set; }

        public string SerializedConfiguration { get; set; }

        /// <summary>
        /// Trims each comma-separated tag and rejoins them with plain commas, so " a , b" gives
        /// "a,b", "a,,b" keeps its empty entry, and null gives an empty string.
        /// </summary>
        protected string GetPreparedTags(string domainObjectTags)
        {
            return domainObjectTags == null ? string.Empty : string.Join(",", domainObjectTags.Split(',').Select(s => s.Trim()));
        }
    }
}
