using System;

namespace Elberix.Connector.Generators.API.OData
{
    /// <summary>
    /// Attribute to mark a method as OData action
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ODataActionAttribute : Attribute
    {
    }
}
