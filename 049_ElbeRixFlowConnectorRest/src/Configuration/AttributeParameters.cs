/*
 * Declares four marker attributes with no members, each allowed only on parameters, so that their
 * presence alone tags a parameter as form, header, internal or matrix.
 */
using System;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public class FormParameterAttribute : Attribute
    { }


    [AttributeUsage(AttributeTargets.Parameter)]
    public class HeaderParameterAttribute : Attribute
    { }


    [AttributeUsage(AttributeTargets.Parameter)]
    public class InternalParameterAttribute : Attribute
    { }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class MatrixParameterAttribute : Attribute
    { }
}
