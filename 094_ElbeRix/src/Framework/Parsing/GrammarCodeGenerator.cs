/*
 * Generates the C# source of a static parser class from grammar text. The class holds the grammar
 * in a Source property, a public Parse that lexes the input and calls the first rule's method, and
 * one private Parse{NodeType} method per substitution rule. Each rule's atoms form a graph through
 * their Upcoming links. ListAtoms flattens that graph depth-first, and WriteRule turns it into
 * labelled blocks joined by goto, where "end" builds the AbstractNode. Each generated method
 * returns null when no branch matches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElbeRix.Framework.Util;

namespace ElbeRix.Framework.Parsing
{
    public static class GrammarCodeGenerator
    {
        static string ARGUMENT_LIST = "(IList<Token> tokens, int index, string source)";

        public static string GenerateCSharpParser(string grammarText, string className)
        {
            var builder = new IndentedStringBuilder(new StringBuilder()) { IndentationLevel = 1 };
            builder.AppendLine("");
            builder.AppendLine("using System;");
            builder.AppendLine("using System.Linq;");
            builder.AppendLine("using System.Collections.Generic;");
            builder.AppendLine("using ElbeRix.Framework.Parsing;");
            builder.AppendLine("public static class " + className);
            builder.AppendLine("{");

            var grammar = Grammar.Parse(grammarText);
            var tree = Parser.Parse(MetaGrammar.GrammarGrammar, grammarText);

            builder.IndentationLevel += 1;
            builder.AppendLine("");
            // The grammar text is placed inside a verbatim @"..." literal in the generated code.
            builder.AppendLine($"public static string Source => @\"{grammarText}\";");
            builder.AppendLine($"public static AbstractNode Parse(string source)");
            builder.AppendLine("{");
            builder.IndentationLevel += 1;
            builder.AppendLine(
                $"return Parse{grammar.Rules.First().NodeType}(Lexer.TokenizeText(source).ToList(), 0, source);");
            builder.IndentationLevel -= 1;
            builder.AppendLine("}");

            // Only substitution rules get methods. Swallowing rules produce no generated code.
            foreach (var rule in grammar.Rules.Where(r => r.RuleType == GrammarRuleType.Substitution))
                WriteRule(rule, builder);
            
            builder.IndentationLevel -= 1;
            builder.AppendLine("}");

            var result = builder.ToString();

            return result;
        }

        static void WriteRule(GrammarRule rule, IndentedStringBuilder builder)
        {
            builder.AppendLine("");
            builder.AppendLine($"private static AbstractNode Parse{rule.NodeType}{ARGUMENT_LIST}");
            builder.AppendLine("{");
            builder.IndentationLevel += 1;
            builder.AppendLine("AbstractNode node;");

            // An atom's position in this list fixes both its label name and where its code is
            // emitted.
            var atoms = ListAtoms(rule.Start, new HashSet<GrammarRuleAtom>());

            var maxOutput = 0;
            builder.AppendLine($"List<LexicalElement> output = new List<LexicalElement>({maxOutput});");

            for (var i = 0; i < atoms.Count; i++)
            {
                var atom = atoms[i];
                // End atoms get no block of their own. They are reached through "goto end".
                if (atom.MatchesEnd()) continue;

                builder.AppendLine("");

                // A label is emitted only when an atom other than the one just before it links
                // here, so a goto may target it, and when the atom has a successor that is not the
                // end. The goto condition below uses the same test.
                if (atoms.Any(a => a.IsConnectedto(atom) && a != atoms.GetOrDefault(i - 1)) &&
                    (!atom.Upcoming.All(u => u.MatchesEnd())))
                {
                    builder.AppendLine(atom.GetPositionName(i) + ":");
                }

                var first = true;
                // Each token or node successor becomes one branch of an if/else-if chain.
                // Successors of any other kind are skipped.
                foreach (var upcoming in atom.Upcoming.Where(u => u.Kind == GrammarRuleAtomKind.Node || u.Kind == GrammarRuleAtomKind.Token))
                {
                    var keyword = first ? "" : "else ";
                    if (upcoming.Kind == GrammarRuleAtomKind.Token)
                    {
                        builder.AppendLine($"{keyword}if (tokens[index].Type == TokenType.{upcoming.TokenType})");
                        builder.AppendLine("{");
                        builder.IndentationLevel += 1;
                        builder.AppendLine("output.Add(new LexicalElement(tokens[index]));");
                        builder.AppendLine("index++;");
                    }
                    else if (upcoming.Kind == GrammarRuleAtomKind.Node)
                    {
                        // A sub-rule parse that succeeds resumes one past the sub-node's last
                        // token. A node ending at token 5 sets index to 6.
                        builder.AppendLine($"{keyword}if ((node = Parse{upcoming.NodeType}(tokens, index, source)) != null)");
                        builder.AppendLine("{");
                        builder.IndentationLevel += 1;
                        builder.AppendLine("output.Add(new LexicalElement(node));");
                        builder.AppendLine("index = tokens.IndexOf(node.LastToken()) + 1;");
                    }

                    // A jump is written only when the successor is not the next atom in the list.
                    // Otherwise, control falls through into its block, because blocks are emitted
                    // in list order.
                    if (upcoming != atoms.GetOrDefault(i + 1) && !upcoming.Upcoming.All(u => u.MatchesEnd()))
                        builder.AppendLine($"goto {upcoming.GetPositionName(atoms.IndexOf(upcoming))};");

                    builder.IndentationLevel -= 1;
                    builder.AppendLine("}");

                    first = false;
                }

                // When the end can follow, a failed match still accepts the input parsed so far.
                // For example, successors Token A and end give "if (tokens[index].Type ==
                // TokenType.A) {...} else goto end;". Otherwise, a failed match returns null.
                if (atom.Upcoming.Any(u => u.MatchesEnd()))
                {
                    if (!first) builder.AppendLine("else goto end;");
                    else builder.AppendLine("goto end;");
                }
                else builder.AppendLine(first ? "return null;" : "else return null;");
            }

            builder.AppendLine("end:");
            builder.AppendLine("return new AbstractNode(\"" + rule.NodeType + "\", output, source);");
            builder.IndentationLevel -= 1;
            builder.AppendLine("}");
        }

        static string GetPositionName(this GrammarRuleAtom atom, int index)
        {
            // Names take the form p{index}_{atom text} with ": " replaced by "_". The index keeps
            // labels distinct when atoms have the same text, so "A: B" at position 3 becomes
            // "p3_A_B".
            var ruleText = atom.ToString().Replace(": ", "_");
            var position = $"p{index}_{ruleText}";
            return position;
        }

        static IList<GrammarRuleAtom> ListAtoms(GrammarRuleAtom start, HashSet<GrammarRuleAtom> visited)
        {
            // The visited set holds only the current path, so a cycle ends the walk. An atom
            // reached by two different paths is listed twice, and IndexOf then finds its first
            // entry.
            if (visited.Contains(start)) return new List<GrammarRuleAtom>();
            visited.Add(start);
            var list = new List<GrammarRuleAtom> {start};
            foreach (var atom in start.Upcoming) list.AddRange(ListAtoms(atom, visited));
            visited.Remove(start);

            return list;
        }
    }
}
