/*
 * Marker attribute with no members, allowed only on properties, so its effect depends entirely on
 * code that checks for it.
 */
using System;


namespace ElbeRix.Flow.Server.DataSource.Crud
{
    [AttributeUsage(validOn: AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }
}
