/*
 * Marker attribute that carries no data and is allowed only on method parameters.
 */
using System;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public class PathParameterAttribute : Attribute { }
}
