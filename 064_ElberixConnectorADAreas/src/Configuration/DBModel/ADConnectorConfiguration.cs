using Microsoft.AspNetCore.DataProtection;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Elberix.Connector.AD.Areas.Configuration.DBModel
{
    public class ADConnectorConfiguration : ConnectorConfigurationBase<Model.ADConnectorConfiguration>
    {
        /// <summary>
        /// The three LDAP text settings start as empty strings, while LDAPPassword has no
        /// initializer and starts as null.
        /// </summary>
        public string LDAPPath { get; set; } = "";
        public string DomainName { get; set; } = "";
        public string LDAPUser { get; set; } = "";

        #region Encrypted properties
        [Encrypted]
        public string LDAPPassword { get; set; }
        #endregion

        public override Model.ADConnectorConfiguration ToDomain(IDataProtector protector)
        {
            return new Model.ADConnectorConfiguration
            {
                Name = Name,
                Id = Id,
                Description = Description,
                ParentId = ParentId,
                Tags = Tags,
                LDAPPath = LDAPPath,
                DomainName = DomainName,
                LDAPUser = LDAPUser,
                LDAPPassword = LDAPPassword
            };
        }

        /// <summary>
        /// Overwrites fields in place, Id included, so this record takes on the domain object's
        /// identity; a null domainObject throws NullReferenceException at the first assignment.
        /// </summary>
        public override void PopulateFromDomainObject(Model.ADConnectorConfiguration domainObject, IDataProtector protector)
        {
            Name = domainObject.Name;
            Id = domainObject.Id;
            Description = domainObject.Description;
            ParentId = domainObject.ParentId;
            Tags = domainObject.Tags;
            LDAPPath = domainObject.LDAPPath;
            DomainName = domainObject.DomainName;
            LDAPUser = domainObject.LDAPUser;
            LDAPPassword = domainObject.LDAPPassword;
        }
    }
}
