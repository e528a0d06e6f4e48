/*
 * Types a header parameter may take, each valued as in ParameterType, with no zero member for
 * default.
 */
using System;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    public enum HeaderParameterType
    {
        Array = ParameterType.Array,
        Boolean = ParameterType.Boolean,
        Integer = ParameterType.Integer,
        Number = ParameterType.Number,
        String = ParameterType.String,
        Computed = ParameterType.Computed,
    }
}
