/*
 * Tags a method with an operation type name, stored as given.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

[AttributeUsage(AttributeTargets.Method)]
public class OperationTypeNameAttribute(string operationTypeName) : Attribute
{
    public string OperationTypeName { get; } = operationTypeName;
}
