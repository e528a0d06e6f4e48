/*
 * Marker attribute for properties that hold a password.
 */
using System;

namespace ElbeRix.Flow.ApiConnector
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ApiPasswordAttribute : Attribute
    {
    }
}
