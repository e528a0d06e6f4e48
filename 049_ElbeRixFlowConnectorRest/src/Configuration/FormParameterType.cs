/*
 * Types a form parameter may take, each valued as in ParameterType; it adds FileGallery and has no
 * None or Object member.
 */
using System;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    public enum FormParameterType
    {
        Array = ParameterType.Array,
        Boolean = ParameterType.Boolean,
        Integer = ParameterType.Integer,
        Number = ParameterType.Number,
        String = ParameterType.String,
        File = ParameterType.File,
        Computed = ParameterType.Computed,
        FileGallery = ParameterType.FileGallery,
    }
}
