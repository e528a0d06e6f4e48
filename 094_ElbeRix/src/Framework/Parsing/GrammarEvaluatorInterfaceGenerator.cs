using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Framework.Parsing
{
    /// <summary>
    /// The <c>GrammarEvaluatorInterfaceGenerator</c> can be used to generate a generator interface (as in the 
    /// Visitor-Pattern) from a given grammar.
    /// </summary>
    public static class GrammarEvaluatorInterfaceGenerator
    {
        /// <summary>
        /// Generates a C# interface from the given grammar with the given name and the given output type.
        /// </summary>
        /// <param name="grammarText">The grammar to use.</param>
        /// <param name="name">The name of the generated interface.</param>
        /// <param name="outputType">The output type which visitors for this interface will generate.</param>
        /// <returns>The source code of the interface.</returns>
        public static string GenerateInterface(string grammarText, string name, string outputType)
        {
            // Parsing the grammar text first means a grammar with left-recursive substitution
            // rules throws here before any interface text is built.
            Grammar grammar = Grammar.Parse(grammarText);
            AbstractNode grammarRule = Parser.Parse(MetaGrammar.GrammarGrammar, grammarText, true);
            var builder = new IndentedStringBuilder(new System.Text.StringBuilder());
            builder.IndentationLevel++;
            builder.AppendLine(String.Format("public interface {0}", name));
            builder.AppendLine("{");
            builder.IndentationLevel++;

            foreach (var rule in grammar.Rules)
            {
                // Every node atom of the rule becomes a parameter name, with only its first letter
                // lowered, so a rule using $Expr gives a parameter named expr.
                var nodes = rule.AllAtoms.Where(a => a.Kind == GrammarRuleAtomKind.Node).Select(a => ToCamelCase(a.NodeType)).ToList();
                var arguments = new List<string>();

                foreach (var argumentType in nodes)
                {
                    string argument = "";

                    // A node type that occurs more than once in one rule becomes a single plural
                    // sequence parameter; for $Term twice with output type int the text is
                    // "IEnumerable<int> terms".
                    if (nodes.Where(a => a == argumentType).Count() > 1)
                        argument = String.Format("IEnumerable<{0}> {1}s", outputType, argumentType);
                    else
                        argument = String.Format("{0} {1}", outputType, argumentType);

                    // A repeated node type yields the same argument text on each occurrence, so
                    // this check keeps one parameter per type.
                    if (!arguments.Contains(argument))
                        arguments.Add(argument);
                }

                var args = String.Join(", ", arguments.ToArray());
                builder.AppendLine(String.Format("{0} Evaluate{1}({2});", outputType, rule.NodeType, args));
            }

            builder.IndentationLevel--;
			builder.AppendLine("}");
            return builder.ToString();
        }

        private static string ToCamelCase(string name)
        {
            // This throws on an empty name, because it reads the first character without checking
            // the length.
            return char.ToLowerInvariant(name[0]) + name.Substring(1);
        }
    }
}
