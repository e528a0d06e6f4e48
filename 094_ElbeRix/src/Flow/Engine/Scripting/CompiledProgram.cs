/*
 * Holds a parsed program's statements and reports parse failures. Any ParserErrorNode among the
 * statements makes HasErrors true, and Errors yields each one's message in statement order.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;

namespace ElbeRix.Flow.Engine.Scripting
{
	internal class CompiledProgram
	{
		public IList<StatementNode> Statements { get; set; }

        public bool HasErrors
        {
            get { return ParserErrorNodes.Any(); }
        }

        public IEnumerable<string> Errors
        {
            get { return ParserErrorNodes.Select(n => n.ParserError.Message); }
        }

        private IEnumerable<ParserErrorNode> ParserErrorNodes
		{
			get { return Statements.OfType<ParserErrorNode>(); }
		}
	}
}
