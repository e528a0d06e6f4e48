/*
 * Turns grammar text into C# source for a standalone parser class. The generated class embeds the
 * grammar text in a verbatim string, exposes a Parse entry that tokenizes input and calls the
 * first rule's method at index 0, and holds one private method per substitution rule; swallowing
 * rules get no method. Each method is a goto-driven state machine over the rule's atom graph: an
 * atom tries its successors as an if/else-if chain, records the match, advances the index and
 * jumps on, falling back to the end label or to returning null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElbeRix.Framework.Util;

namespace ElbeRix.Framework.Parsing
{

    public static class GrammarCodeGenerator
    {
        /// <summary>
        /// Parameter list shared by every generated rule method, so generated calls pass tokens,
        /// index and source straight through.
        /// </summary>
        static string ARGUMENT_LIST = "(IList<Token> tokens, int index, string source)";

        public static string GenerateCSharpParser(string grammarText, string className)
        {
            var builder = new IndentedStringBuilder(new StringBuilder());
            builder.IndentationLevel = 1;
            builder.AppendLine("");
            builder.AppendLine("using System;");
            builder.AppendLine("using System.Linq;");
            builder.AppendLine("using System.Collections.Generic;");
            builder.AppendLine("using ElbeRix.Framework.Parsing;");
            builder.AppendLine("public static class " + className);
            builder.AppendLine("{");

            var grammar = Grammar.Parse(grammarText);
            Parser.Parse(MetaGrammar.GrammarGrammar, grammarText);

            builder.IndentationLevel++;
            builder.AppendLine("");
            builder.AppendLine("public static string Source => @\"" + grammarText + "\";");
            builder.AppendLine("public static AbstractNode Parse(string source)");
            builder.AppendLine("{");
            builder.IndentationLevel++;
            builder.AppendLine("return Parse" + grammar.Rules.First().NodeType + "(Lexer.TokenizeText(source).ToList(), 0, source);");
            builder.IndentationLevel--;
            builder.AppendLine("}");
            foreach (var rule in grammar.Rules.Where(r => r.RuleType == GrammarRuleType.Substitution))
            {
                WriteRule(rule, builder);
            }
            builder.IndentationLevel--;
            builder.AppendLine("}");
            return builder.ToString();
        }

        private static void WriteRule(GrammarRule rule, IndentedStringBuilder builder)
        {
            builder.AppendLine("");
            builder.AppendLine("private static AbstractNode Parse" + rule.NodeType + ARGUMENT_LIST);
            builder.AppendLine("{");
            builder.IndentationLevel++;

            builder.AppendLine("AbstractNode node;");
            // Lists atoms depth-first from the rule's start; an atom's position in this list
            // decides its label and which successor is reached by falling through.
            var atoms = ListAtoms(rule.Start, new HashSet<GrammarRuleAtom>());
            var length = 0;
            builder.AppendLine(string.Format("List<LexicalElement> output = new List<LexicalElement>({0});", length));
            for (var i = 0; i < atoms.Count; i++)
            {
                var atom = atoms[i];
                if (atom.MatchesEnd())
                {
                    continue;
                }

                builder.AppendLine("");
                // A label is written only if some atom other than the one just before it in the
                // list leads here, since that previous atom's code can fall straight through into
                // this one.
                if (atoms.Any(a => a.IsConnectedto(atom) && a != atoms.GetOrDefault(i - 1)))
                {
                    // This atom needs a label, but only if any of its upcoming atoms are not end atoms
                    if (!atom.Upcoming.All(u => u.MatchesEnd()))
                    {
                        builder.AppendLine(GetPositionName(atom, i) + ":");
                    }
                }
                var first = true;
                // End atoms get no branch here; they are handled by the goto end or return null
                // written after the chain.
                foreach (var nextAtom in atom.Upcoming.Where(u => u.Kind == GrammarRuleAtomKind.Node || u.Kind == GrammarRuleAtomKind.Token))
                {
                    var elseString = first ? "" : "else ";
                    if (nextAtom.Kind == GrammarRuleAtomKind.Token)
                    {
                        builder.AppendLine(string.Format("{0}if (tokens[index].Type == TokenType.{1})", elseString, nextAtom.TokenType));
                        builder.AppendLine("{");
                        builder.IndentationLevel++;
                        builder.AppendLine("output.Add(new LexicalElement(tokens[index]));");
                        builder.AppendLine("index++;");
                    }
                    else if (nextAtom.Kind == GrammarRuleAtomKind.Node)
                    {
                        builder.AppendLine(elseString + "if ((node = Parse" + nextAtom.NodeType + "(tokens, index, source)) != null)");
                        builder.AppendLine("{");
                        builder.IndentationLevel++;
                        builder.AppendLine("output.Add(new LexicalElement(node));");
                        // Resumes just past the child node by finding its last token in the list
                        // and moving one beyond it.
                        builder.AppendLine("index = tokens.IndexOf(node.LastToken()) + 1;");
                    }
                    // No jump is needed when the matched atom comes next in list order, because
                    // its code directly follows.
                    if (nextAtom != atoms.GetOrDefault(i + 1))
                    {
                        if (!nextAtom.Upcoming.All(u => u.MatchesEnd()))
                        {
                            builder.AppendLine("goto " + GetPositionName(nextAtom, atoms.IndexOf(nextAtom)) + ";");
                        }
                    }
                    builder.IndentationLevel--;
                    builder.AppendLine("}");
                    first = false;
                }
                // If the rule may finish after this atom, a failed chain still succeeds through
                // the end label; otherwise nothing matched and the method returns null.
                if (atom.Upcoming.Any(u => u.MatchesEnd()))
                {
                    if (!first)
                    {
                        builder.AppendLine("else goto end;");
                    }
                    else
                    {
                        builder.AppendLine("goto end;");
                    }
                }
                else
                {
                    builder.AppendLine(first ? "return null;" : "else return null;");
                }
            }
            builder.AppendLine("end:");
            builder.AppendLine("return new AbstractNode(\"" + rule.NodeType + "\", output, source);");
            builder.IndentationLevel--;
            builder.AppendLine("}");
        }

        private static string GetPositionName(GrammarRuleAtom atom, int index)
        {
            // The list position keeps labels apart; e.g. index 3 and atom text 'A: B' give p3_A_B.
            var safeName = atom.ToString().Replace(": ", "_");
            return string.Format("p{0}_{1}", index, safeName);
        }

        private static IList<GrammarRuleAtom> ListAtoms(GrammarRuleAtom start, HashSet<GrammarRuleAtom> visited)
        {
            // Visited holds only the current path, since each atom is removed again after its
            // successors are listed: loops stop at an atom already on the path, but an atom
            // reachable by several routes is listed once per route, e.g. start to a and b, both to
            // c, gives start, a, c, b, c.
            if (visited.Contains(start))
            {
                return new List<GrammarRuleAtom>();
            }
            visited.Add(start);
            var atoms = new List<GrammarRuleAtom>();
            atoms.Add(start);
            foreach (var nextAtom in start.Upcoming)
            {
                atoms.AddRange(ListAtoms(nextAtom, visited));
            }
            visited.Remove(start);
            return atoms;
        }
    }

}
