/*
 * Method attribute that holds one IteratorOptions value, set in the constructor and read-only
 * afterwards. AllowMultiple is left false, so only one is allowed per method.
 */
using System;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

[AttributeUsage(AttributeTargets.Method)]
public class AvailableIteratorOptionsAttribute : Attribute
{
    public IteratorOptions Options { get; }

    public AvailableIteratorOptionsAttribute(IteratorOptions options)
    {
        Options = options;
    }
}
