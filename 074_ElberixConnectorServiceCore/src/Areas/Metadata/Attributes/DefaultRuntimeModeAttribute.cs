/*
 * Attribute that holds a RuntimeMode value. It can be placed on a class, a property or a
 * parameter, and the value cannot change after construction.
 */
using System;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Parameter)]
public class DefaultRuntimeModeAttribute : Attribute
{
    public DefaultRuntimeModeAttribute(RuntimeMode runtimeMode)
    {
        RuntimeMode = runtimeMode;
    }

    public RuntimeMode RuntimeMode { get; }
}
