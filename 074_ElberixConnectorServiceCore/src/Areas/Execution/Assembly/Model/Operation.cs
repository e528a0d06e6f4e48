/*
 * Plain description of a callable operation: its identity, declaring type, whether it is
 * awaitable, its inputs, outputs and version.
 */
using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Areas.Execution.Assembly.Model
{
    public class Operation
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string DeclaringType { get; set; }

        public bool IsAwaitable { get; set; }

        public List<InputParameter> Inputs { get; set; }

        public List<OutputParameter> Outputs { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// Shows DisplayName, which may be null.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
