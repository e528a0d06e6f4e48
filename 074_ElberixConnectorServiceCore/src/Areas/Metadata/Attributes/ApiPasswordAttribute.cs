/*
 * Marker attribute for properties. It carries no data beyond being present.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class ApiPasswordAttribute : Attribute
{
}
