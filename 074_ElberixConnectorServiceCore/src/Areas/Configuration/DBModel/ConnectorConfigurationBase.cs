using Microsoft.AspNetCore.DataProtection;
using Elberix.Connector.Shared.Configuration.Model;
using System;
using System.ComponentModel.DataAnnotations;

namespace Elberix.Connector.Service.Core.Areas.Configuration.DBModel
{
    public abstract class ConnectorConfigurationBase<T> where T : ConnectorConfigurationBase, new()
    {
        [Key]
        public Guid Id { get; set; }

        [Required(AllowEmptyStrings = false, ErrorMessage = "Connector must have a name")]
        public string Name { get; set; }

        public string ChangedBy { get; set; }

        public string ChangedAt { get; set; }

        public string Tags { get; set; }
        
        [Key]
        public DateTime TST { get; set; }
        
        public DateTime? TET { get; set; }

        public string Description { get; set; }

        public Guid? ParentId { get; set; }

        public virtual T ToDomain(IDataProtector protector)
        {
            return new T()
            {
                Id = Id,
                Name = Name,
                Description = Description,
                ParentId = ParentId,
                Tags = Tags
            };
        }

        /// <summary>
        /// Copies only Name, Description, Id and Tags; ChangedBy, ChangedAt, TST, TET and ParentId
        /// keep their current values.
        /// </summary>
        public virtual void PopulateFromDomainObject(T domainObject, IDataProtector protector)
        {
            Name = domainObject.Name;
            Description = domainObject.Description;
            Id = domainObject.Id;
            Tags = domainObject.Tags;
        }
    }

}
