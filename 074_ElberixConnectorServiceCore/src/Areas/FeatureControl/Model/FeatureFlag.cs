using System;
using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Areas.FeatureControl.Model
{
    /// <summary>
    /// A feature that can be switched on per partner and per configuration.
    /// </summary>
    public class FeatureFlag
    {
        public Guid Id { get; set; }

        public string? Name { get; set; }

        public string? Description { get; set; }

        public string? Scope { get; set; }

        public bool RequiresServiceRestart { get; set; }

        public List<EnabledPartner> EnabledPartners { get; set; } = new();
    }
}
