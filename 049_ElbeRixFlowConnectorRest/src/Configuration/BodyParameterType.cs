/*
 * Gives body parameters a type set whose numeric values equal ParameterType's, so a cast either
 * way keeps the meaning; Stream carries File's value, 128.
 */
using System;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    public enum BodyParameterType
    {
        None = ParameterType.None,
        Array = ParameterType.Array,
        Boolean = ParameterType.Boolean,
        Integer = ParameterType.Integer,
        Number = ParameterType.Number,
        Object = ParameterType.Object,
        String = ParameterType.String,
        Stream = ParameterType.File,
        Computed = ParameterType.Computed,
    }
}
