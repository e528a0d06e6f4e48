/*
 * Describes one custom workflow entry: the flow it runs, its label and order, an AlwaysEnabled
 * flag, and a LeftValue/Func/RightValue comparison.
 */
using System;

namespace ElbeRix.Portal.Interfaces.Configuration
{
    public class CustomWorkflow
    {
        public Guid Code { get; set; }

        /// <summary>
        /// Resolves to the Workflow in this Configuration namespace, not the one in the parent
        /// namespace.
        /// </summary>
        public Workflow CustomFlow { get; set; }

        public string DisplayName { get; set; }

        public bool AlwaysEnabled { get; set; }

        public string LeftValue { get; set; }

        public string RightValue { get; set; }

        public string Func { get; set; }

        public int Position { get; set; }
    }
}
