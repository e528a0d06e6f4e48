/*
 * Defines the domain-side Active Directory connector settings, each marked UserConfigurable with
 * its own GUID string, a number and a label, plus members computed from them. ThrowOnError turns
 * the text setting BreakWorkflowOnError into a flag, and RequiresAuthentication is derived from
 * LDAPUser.
 */
using Elberix.Connector.Service.Core.Areas.Configuration.Attributes;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Configuration.Model.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Elberix.Connector.AD.Areas.Configuration.Model
{
    public class ADConnectorConfiguration : CoreConnectorConfigurationBase
    {
        [UserConfigurable("B895E886-582D-4081-A52B-CD451AA8F9B3", 1, "LDAP Path", false)]
        [DisplayName("LDAP Path")]
        public string LDAPPath { get; set; } = "";

        [UserConfigurable("52191183-FBF5-46A6-B3F9-CD509ACB0DCC", 2, "Domain Name", true)]
        [DisplayName("Domain Name")]
        public string DomainName { get; set; } = "";

        [UserConfigurable("371C2FFC-A7BF-439B-BA97-D9AFB2F4212E", 3, "LDAP User", true)]
        [DisplayName("LDAP User")]
        public string LDAPUser { get; set; } = "";

        [UserConfigurable("930FA2CF-29CC-4602-B52E-5A8C61373A27", 4, "LDAP Password", true)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Password)]
        [DisplayName("LDAP Password")]
        public string LDAPPassword { get; set; }

        [UserConfigurable("C7A795F0-C47B-4AA2-929D-3596E79EF849", 8, "Break workflow on error", false)]
        [PartnerSpecificSetting]
        [DefaultValue("No")]
        [AllowedValue("Yes", null)]
        [AllowedValue("No", null)]
        public string BreakWorkflowOnError { get; set; } = "No";

        /// <summary>
        /// True only for "Yes" in any letter case: "YES" gives true, while "No", null or any other
        /// text gives false.
        /// </summary>
        public bool ThrowOnError => BreakWorkflowOnError != null && BreakWorkflowOnError.Equals("Yes", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Returns false for every name and dictionary, so this type takes no values from a legacy
        /// configuration.
        /// </summary>
        protected override bool PopulateFromLegacyConfiguration(string name, Dictionary<string, string> configDictionary) => false;

        public override string Species => "ad";

        /// <summary>
        /// True when LDAPUser is null, empty or only whitespace; for example LDAPUser "  " gives
        /// true and "svc" gives false.
        /// </summary>
        public override bool RequiresAuthentication => string.IsNullOrWhiteSpace(LDAPUser);
    }
}
