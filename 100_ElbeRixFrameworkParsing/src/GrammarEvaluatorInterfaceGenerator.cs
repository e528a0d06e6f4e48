/*
 * Generates the C# text of an interface with one Evaluate method per grammar rule, each returning
 * the given output type and taking the evaluated results of the node types the rule refers to.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElbeRix.Framework.Parsing
{
    public static class GrammarEvaluatorInterfaceGenerator
    {
        public static string GenerateInterface(
            string grammarText, string name, string outputType)
        {
            var grammar = Grammar.Parse(grammarText);
            Parser.Parse(MetaGrammar.GrammarGrammar, grammarText, true);
            var builder = new IndentedStringBuilder(new StringBuilder());
            builder.IndentationLevel++;
            builder.AppendLine("public interface " + name);
            builder.AppendLine("{");
            builder.IndentationLevel++;
            foreach (var rule in grammar.Rules) {
                // Names are the camel-cased node types of the rule's node atoms after Distinct on
                // the atoms, so one node type can still appear several times.
                var argumentNames = rule.AllAtoms
                    .Where(a => a.Kind == GrammarRuleAtomKind.Node)
                    .Distinct()
                    .Select(a => ToCamelCase(a.NodeType)).ToList();
                var signatureList = new List<string>();
                foreach (var argumentType in argumentNames)
                {
                    var argumentText = "";
                    // A name that occurs more than once becomes one plural IEnumerable parameter;
                    // e.g. two $Expr atoms and one $Op with output T give IEnumerable<T> exprs, T
                    // op.
                    if (argumentNames.Count(a => a == argumentType) > 1)
                    {
                        argumentText = "IEnumerable<" + outputType+"> "+argumentType+"s";
                    }
                    else
                    {
                        argumentText = outputType + " " + argumentType;
                    }
                    if (!signatureList.Contains(argumentText))
                    {
                        signatureList.Add(argumentText);
                    }
                }
                var arguments = string.Join(", ", signatureList);
                
                builder.AppendLine(outputType + " Evaluate" + rule.NodeType + "(" + arguments + ");");
            }
            builder.IndentationLevel--;
            builder.AppendLine("}");
            return builder.ToString();
        }

        private static string ToCamelCase(string name)
        {
            // Lowercases only the first character; an empty name makes the indexer throw.
            return char.ToLowerInvariant(name[0]) + name.Substring(1);
        }
    }
}
