using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Defines a compiled program, which is a sequence of statements that form a procedure.
    /// </summary>
    public class CompiledProgram
    {
        /// <summary>
        /// Gets or sets the statements of this program.
        /// </summary>
        public IReadOnlyList<StatementNode> Statements { get; set; }

        /// <summary>
        /// Gets a value indicating whether this program has errors or not.
        /// </summary>
        public bool HasErrors => ParserErrorNodes.Any();

        /// <summary>
        /// Gets an enumeration of the errors in this program.
        /// </summary>
        public IEnumerable<string> Errors => ParserErrorNodes.Select(n => n.ParserError.Message);

        /// <summary>
        /// Gets the nodes that potentially encapuslate parser errors.
        /// </summary>
        internal IEnumerable<ParserErrorNode> ParserErrorNodes => Statements.OfType<ParserErrorNode>();
    }
}
