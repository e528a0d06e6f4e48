using System;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Attributes;

/// <summary>
///  Indicates a specific configuration for a specific partner.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class PartnerSpecificSettingAttribute : Attribute
{
}
