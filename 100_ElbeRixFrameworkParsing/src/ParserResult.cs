/*
 * Pairs the root node of a parse with the collection of errors found; only code in its own
 * assembly can construct it.
 */
namespace ElbeRix.Framework.Parsing
{
    public class ParserResult
    {
        internal ParserResult(AbstractNode node, ParserErrorCollection errors)
        {
            Node = node;
            ParserErrors = errors;
        }

        public AbstractNode Node { get; private set; }
        public ParserErrorCollection ParserErrors { get; private set; }
    }
}
