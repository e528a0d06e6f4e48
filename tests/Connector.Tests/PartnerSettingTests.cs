/*
 * Asks a configuration for its empty partner-specific properties for the internal partner and
 * checks their starting value. The one property marked as partner-specific has a DefaultValue of
 * null, and the value returned for the partner is an empty string rather than null.
 */
using System.ComponentModel;
using Elberix.Connector.Service.Core.Areas.Configuration.Attributes;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Util;
using Elberix.Connector.Shared.Configuration.Model.Attributes;

public class MailerConfiguration : CoreConnectorConfigurationBase
{
    /// <summary>
    /// Sender is the only property this class adds, and its null DefaultValue is the case the test
    /// checks.
    /// </summary>
    [PartnerSpecificSetting]
    [UserConfigurable("3e8c1b52-7a0d-4f6e-9b21-5d4c8a9f0e13", 1, "Sender")]
    [DefaultValue(null)]
    public string? Sender { get; set; }
}

/// <summary>
/// The partner-specific settings the create and edit pages of a configuration show for each partner.
/// </summary>
public class PartnerSettingTests
{
    [Fact]
    public void ASettingWithANullDefaultStartsEmpty()
    {
        var partner = Elberix.Connector.Service.Core.Areas.Partner.Model.Partner.InternalPartner;

        var properties = new MailerConfiguration().GetEmptyPartnerSpecificPropertiesForConfiguration(new[] { partner });

        // Single on both levels requires exactly one property, with exactly one value for the one
        // partner passed in.
        Assert.Equal("", properties.Single().PartnerValues.Single().Value);
    }
}
