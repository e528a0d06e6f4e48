/*
 * Marker attribute for methods that act as triggers.
 */
using System;

namespace ElbeRix.Flow.ApiConnector
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ApiTriggerAttribute : Attribute
    {

    }
}
