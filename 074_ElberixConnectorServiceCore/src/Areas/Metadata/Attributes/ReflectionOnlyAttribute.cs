/*
 * Carries no data; only its presence on a member is observable.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public class ReflectionOnlyAttribute : Attribute
{
}
