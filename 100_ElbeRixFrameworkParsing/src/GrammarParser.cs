/*
 * Parses grammar text into a Grammar whose rules are graphs of atoms. A rule is a $Name,
 * optionally > and a second $Name for a swallowing rule, then = and a body up to ;. ParseList and
 * ParseNext turn the body into entry and exit atom sets wired between a start and an end atom, and
 * any left-recursive substitution rule makes parsing throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Framework.Parsing
{
    static class GrammarParser
    {
        internal static Grammar Parse(string source)
        {
            var reader = TokenReader.Create(source, false);
            var grammar = new Grammar();
            while (!(reader++).IsAtEnd)
            {
                grammar.AddRule(ParseRule(reader, grammar));
            }
            // Run only after every rule is added, since the check is given the whole grammar to
            // follow referenced node types.
            ThrowIfLeftRecursive(grammar);
            return grammar;
        }

        private static void ThrowIfLeftRecursive(Grammar grammar)
        {
            var leftRecursiveRules = grammar.Rules
                .Where(r => r.IsLeftRecursive(grammar) && r.RuleType == GrammarRuleType.Substitution).ToList();
            if (leftRecursiveRules.Any())
            {
                var nodeTypesText = leftRecursiveRules
                    .Select(r => r.NodeType)
                    .Aggregate((sum, next) => sum + ", " + next);
                throw new ParserException("Grammar contains left-recursive rules " + nodeTypesText);
            }
        }

        private static GrammarRule ParseRule(TokenReader reader, Grammar grammar)
        {
            var nodeType = reader.ExtractCurrent(TokenType.Symbol).Substring(1); // Drop leading $
            var ruleType = GrammarRuleType.Substitution;
            string swallowedNodeTypeOrNull = null;
            if (reader.NextIs(TokenType.GreaterThan))
            {
                reader++;
                reader++;
                ruleType = GrammarRuleType.Swallowing;
                swallowedNodeTypeOrNull = reader.ExtractCurrent(TokenType.Symbol).Substring(1);
            }
            reader++.Expect(TokenType.Equals);
            var start = GrammarRuleAtom.Start();
            var group = ParseList(reader++, TokenType.Semicolon);
            // Links the start atom to the body's entries and every body exit to a fresh end atom,
            // so the rule graph runs from start to end.
            start.Connect(group.Entries);
            group.Exits.ConnectAll(GrammarRuleAtom.End());
            return new GrammarRule(nodeType, swallowedNodeTypeOrNull, start, ruleType);
        }

        private static EntryExitGroup ParseNext(TokenReader reader)
        {
            // Next is either:
            // Node symbol
            // Token symbol
            // Paren list
            if (reader.CurrentIs(TokenType.Symbol))
            {
                var item = reader.ExtractCurrentAndRead();
                // A leading $ marks a node reference; any other symbol must name a TokenType
                // member, matched ignoring case, or Enum.Parse throws.
                if (item.StartsWith("$"))
                {
                    // Node symbol
                    return SingleItemGroup(GrammarRuleAtom.Node(item.Substring(1)));
                }
                // Token symbol
                return SingleItemGroup(
                    GrammarRuleAtom.Token((TokenType)Enum.Parse(typeof(TokenType), item, true)));
            }
            if (reader.CurrentIs(TokenType.OpeningParanthesis))
            {
                var parenAtom = ParseList(reader++, TokenType.ClosingParanthesis);
                reader++;
                return parenAtom;
            }
            throw new ParserException("Unexpected token");
        }

        private static EntryExitGroup ParseList(TokenReader reader, TokenType end)
        {
            var virtualStart = GrammarRuleAtom.Start();
            // The virtual start is the first exit set, so the first item is linked from it and its
            // successors become the group's entries; with an optional first item, e.g. a? b, both
            // a and b end up as entries.
            IEnumerable<GrammarRuleAtom> exitAtoms = virtualStart.Yield();
            var foundPipe = false;
            var alternatives = new List<EntryExitGroup>();
            while (!reader.CurrentIs(end))
            {
                // Cloned before the item is read so a + can parse the same item a second time.
                var loopReader = reader.Clone();
                var nextGroup = ParseNext(reader);
                exitAtoms.ConnectAll(nextGroup.Entries);
                alternatives.Add(nextGroup);

                if (reader.CurrentIs(TokenType.QuestionMark))
                {
                    reader++;
                    // ? keeps the earlier exits alongside the item's, so following items are
                    // reachable with or without it.
                    exitAtoms = exitAtoms.Concat(nextGroup.Exits).ToList();
                }
                else if (reader.CurrentIs(TokenType.Times))
                {
                    reader++;
                    // * links the item's exits back to its entries and keeps the earlier exits, so
                    // it can repeat or be skipped.
                    nextGroup.Exits.ConnectAll(nextGroup.Entries);
                    exitAtoms = exitAtoms.Concat(nextGroup.Exits).ToList();
                }
                else if (reader.CurrentIs(TokenType.Plus))
                {
                    reader++;
                    // + builds a second copy of the item: the first copy is required, the copy
                    // loops on itself, and either may exit.
                    var nextGroupAgain = ParseNext(loopReader);
                    nextGroup.Exits.ConnectAll(nextGroupAgain.Entries);
                    nextGroupAgain.Exits.ConnectAll(nextGroupAgain.Entries);
                    exitAtoms = nextGroup.Exits.Concat(nextGroupAgain.Exits).ToList();
                }
                else if (reader.CurrentIs(TokenType.Pipe))
                {
                    // A pipe leaves the exits unchanged, so the next alternative is linked from
                    // the same atoms as this one.
                    foundPipe = true;
                    reader++;
                }
                else
                {
                    exitAtoms = nextGroup.Exits.ToList();
                }
            }
            if (foundPipe)
            {
                // For a | b, both items hang off the virtual start and the exits become the union
                // of a's and b's exits.
                alternatives.ForEach(g => virtualStart.Connect(g.Entries));
                exitAtoms = exitAtoms.Union(alternatives.SelectMany(g => g.Exits)).ToList();
            }
            return new EntryExitGroup { Entries = virtualStart.Upcoming, Exits = exitAtoms };
        }

        private static EntryExitGroup SingleItemGroup(GrammarRuleAtom item)
        {
            return new EntryExitGroup { Entries = item.Yield(), Exits = item.Yield() };
        }

        private struct EntryExitGroup
        {
            public IEnumerable<GrammarRuleAtom> Entries;
            public IEnumerable<GrammarRuleAtom> Exits;
        }
    }
}
