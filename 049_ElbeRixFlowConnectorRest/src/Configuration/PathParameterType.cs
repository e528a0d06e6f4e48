using System;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// Types a path parameter may take, each valued as in ParameterType, with no zero member for
    /// default.
    /// </summary>
    public enum PathParameterType
    {
        Array = ParameterType.Array,
        Boolean = ParameterType.Boolean,
        Integer = ParameterType.Integer,
        Number = ParameterType.Number,
        String = ParameterType.String,
        Computed = ParameterType.Computed,
    }
}
