/*
 * Holds a runtime mode together with an optional mapping expression and an optional value.
 */
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.Service.Core.Areas.Execution.Model
{
    public class RuntimeConfiguration
    {
        public RuntimeMode Mode { get; set; }

        public string? MappingExpression { get; set; }

        public object? Value { get; set; }
    }
}
