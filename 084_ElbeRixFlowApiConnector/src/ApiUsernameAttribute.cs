/*
 * Marker attribute for properties that hold a user name.
 */
using System;

namespace ElbeRix.Flow.ApiConnector
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ApiUsernameAttribute : Attribute
    {
    }
}
