using Microsoft.AspNetCore.DataProtection;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using System.ComponentModel.DataAnnotations;

namespace Elberix.Connector.Database.Db2.Areas.Configuration.Model
{
    public class Db2DatabaseConnectorConfigurationDb : ConnectorConfigurationBase<Db2DatabaseConnectorConfiguration>
    {
        /// <summary>
        /// Each string column is capped at 200 characters. Port defaults to 50000, the same value
        /// the form gives a new configuration.
        /// </summary>
        [MaxLength(200)]
        public string HostName { get; set; } = null!;

        public int Port { get; set; } = 50000;

        [MaxLength(200)]
        public string Username { get; set; } = null!;

        [Encrypted]
        [MaxLength(200)]
        public string Password { get; set; } = null!;

        [MaxLength(200)]
        public string DatabaseName { get; set; } = null!;

        public virtual AdvancedConfigurationDb CommunicationSettings { get; set; } = null!;

        public override Db2DatabaseConnectorConfiguration ToDomain(IDataProtector protector)
        {
            return new Db2DatabaseConnectorConfiguration
            {
                Name = Name,
                Id = Id,
                Description = Description,
                ParentId = ParentId,
                HostName = HostName,
                Port = Port,
                Username = Username,
                Password = Password,
                DatabaseName = DatabaseName,
                Advanced = CommunicationSettings.ToDomain(),
                Tags = Tags ?? ""
            };
        }

        public override void PopulateFromDomainObject(Db2DatabaseConnectorConfiguration domainObject, IDataProtector protector)
        {
            Name = domainObject.Name;
            Id = domainObject.Id;
            Description = domainObject.Description;
            ParentId = domainObject.ParentId;
            HostName = domainObject.HostName;
            Port = domainObject.Port;
            Username = domainObject.Username;
            Password = domainObject.Password;
            DatabaseName = domainObject.DatabaseName;
            // The advanced settings are rebuilt from the domain object on every call, and this
            // entity is passed to FromDomain along with them.
            CommunicationSettings = AdvancedConfigurationDb.FromDomain(domainObject.Advanced, this);
            Tags = domainObject.Tags ?? "";
        }
    }
}
