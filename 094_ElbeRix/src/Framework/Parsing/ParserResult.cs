/*
 * Pairs a parsed root node with its collected errors; built only inside this assembly and
 * read-only after.
 */
namespace ElbeRix.Framework.Parsing
{
    public class ParserResult
    {
        internal ParserResult(AbstractNode node, ParserErrorCollection errors)
        {
            this.Node = node;
            this.ParserErrors = errors;
        }

        public AbstractNode Node { get; private set; }

        public ParserErrorCollection ParserErrors { get; private set; }
    }
}
