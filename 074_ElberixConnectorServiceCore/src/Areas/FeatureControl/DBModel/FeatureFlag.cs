using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;


namespace Elberix.Connector.Service.Core.Areas.FeatureControl.DBModel
{
    /// <summary>
    /// Feature flag
    /// </summary>
    public class FeatureFlag
    {
        /// <summary>
        /// Feature flag id
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public Guid Id { get; set; }

        /// <summary>
        /// Feature flag valid from
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public DateTime TST { get; set; }
        
        /// <summary>
        /// Feature flag valid to
        /// </summary>
        public DateTime? TET { get; set; }
        
        /// <summary>
        /// Feature flag name
        /// </summary>
        [MaxLength(100)]
        public string? Name { get; set; }
        
        /// <summary>
        /// Feature flag description
        /// </summary>
        [MaxLength(100)]
        public string? Description { get; set; }
        
        /// <summary>
        /// Whether or not this feature flag requires a service restart
        /// </summary>
        public bool RequiresServiceRestart { get; set; }
        
        /// <summary>
        /// Feature flag scope
        /// </summary>
        [MaxLength(100)]
        public string? Scope { get; set; }

        /// <summary>
        /// Feature flag partner settings
        /// </summary>
        public virtual ICollection<FeatureFlagPartnerSettings> PartnerSettings { get; set; }

        /// <summary>
        /// Flow users with early access to this feature flag
        /// </summary>
        public string? EnabledFlowUsers { get; set; }
    }

    /// <summary>
    /// Feature flag partner settings
    /// </summary>
    public class FeatureFlagPartnerSettings
    {
        /// <summary>
        /// Id
        /// </summary>
        [Key]
        [System.ComponentModel.DataAnnotations.Schema.DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)]
        public Guid Id { get; set; }

        /// <summary>
        /// Valid from
        /// </summary>
        [Key]
        public DateTime TST { get; set; }

        /// <summary>
        /// Parent id = Feature flag id
        /// </summary>
        public Guid? ParentId { get; set; }

        /// <summary>
        /// Isv id
        /// </summary>
        public Guid PartnerId { get; set; }

        /// <summary>
        /// Feature flag
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("ParentId, TST")]
        public virtual FeatureFlag FeatureFlag { get; set; }

        /// <summary>
        /// Enabled configurations
        /// </summary>
        public string? EnabledConfigurations { get; set; }
    }
}
