/*
 * Turns grammar text into a Grammar: each rule "$Name = ... ;" or "$Name > $Inner = ... ;" becomes
 * a GrammarRule whose atoms form a graph from a Start atom to one End atom. ParseList and
 * ParseNext build fragments known by their entry and exit atoms, and ?, *, + and | rewire those
 * connections. Left-recursive substitution rules are rejected only after all rules are added,
 * because the check looks rules up in the finished grammar.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using ElbeRix.Framework.Util;

namespace ElbeRix.Framework.Parsing
{
    internal static class GrammarParser
    {
        /// <summary>
        /// Entries receive connections from predecessors; Exits connect to whatever follows.
        /// </summary>
        private struct EntryExitGroup
        {
            public IEnumerable<GrammarRuleAtom> Entries;
            public IEnumerable<GrammarRuleAtom> Exits;
        }

        internal static Grammar Parse(string source)
        {
            var rules = new List<GrammarRule>();
            var reader = TokenReader.Create(source, false);
            var definingGrammar = new Grammar();

            while (!reader++.IsAtEnd)
                definingGrammar.AddRule(ParseRule(reader, definingGrammar));

            ThrowIfLeftRecursive(definingGrammar);

            return definingGrammar;
        }

        private static void ThrowIfLeftRecursive(Grammar grammar)
        {
            // Swallowing rules are exempt from this check.
            var leftRecursive = grammar.Rules
                                .Where(r => 
                                       r.IsLeftRecursive(grammar) && 
                                       r.RuleType == GrammarRuleType.Substitution).ToList();

            if (leftRecursive.Any())
            {
                var str = leftRecursive.Select(r => r.NodeType).Aggregate((sum, next) => sum + ", " + next);
                throw new ParserException(String.Format("Grammar contains left-recursive rules {0}", str));
            }
        }

        private static GrammarRule ParseRule(TokenReader reader, Grammar grammar)
        {
            var nodeType = reader.ExtractCurrent(TokenType.Symbol).Substring(1);
            var swallowed = GrammarRuleType.Substitution;
            string swallowingType = null;

            // For "> $Inner" the two steps pass the ">" and land on the inner symbol.
            if (reader.NextIs(TokenType.GreaterThan))
            {
                reader++;
                reader++;

                swallowed = GrammarRuleType.Swallowing;
                swallowingType = reader.ExtractCurrent(TokenType.Symbol).Substring(1);
            }

            reader++.Expect(TokenType.Equals);

            var start = GrammarRuleAtom.Start();

            var combination = ParseList(reader++, TokenType.Semicolon);

            start.Connect(combination.Entries);
            combination.Exits.ConnectAll(GrammarRuleAtom.End());

            return new GrammarRule(nodeType, swallowingType, start, swallowed);
        }

        private static EntryExitGroup ParseNext(TokenReader reader)
        {
            if (reader.CurrentIs(TokenType.Symbol))
            {
                var current = reader.ExtractCurrentAndRead();

                // Other symbols name a TokenType member, case-insensitively; Enum.Parse throws on
                // an unknown name.
                if (current.StartsWith("$"))
                    return SingleItemGroup(GrammarRuleAtom.Node(current.Substring(1)));
                else
                    return SingleItemGroup(GrammarRuleAtom.Token((TokenType)Enum.Parse(typeof(TokenType), current, /* ignore case */ true)));
            }
            else if (reader.CurrentIs(TokenType.OpeningParanthesis))
            {
                var alternative = ParseList(reader++, TokenType.ClosingParanthesis);
                reader++;

                return alternative;		
            }
            else
                throw new ParserException("Unexpected token");
        }

        /// <summary>
        /// currentEntries are the atoms the next element connects from, starting at virtualStart,
        /// whose Upcoming become the entries. Example "a b? c": after b?, currentEntries are {a,
        /// b}, so c follows either.
        /// </summary>
        private static EntryExitGroup ParseList(TokenReader reader, TokenType end)
        {
            GrammarRuleAtom virtualStart = GrammarRuleAtom.Start();
            IEnumerable<GrammarRuleAtom> currentEntries = Monads.Yield(virtualStart);
            bool alternative = false;
            var entryExitGroups = new List<EntryExitGroup>();

            while (!reader.CurrentIs(end))
            {
                var previousPos = reader.Clone();
                var first = ParseNext(reader);

                foreach (var upcoming in currentEntries)
                    upcoming.Connect(first.Entries);

                entryExitGroups.Add(first);

                if (reader.CurrentIs(TokenType.QuestionMark))
                {
                    reader++;
                    currentEntries = currentEntries.Concat(first.Exits).ToList();
                }
                else if (reader.CurrentIs(TokenType.Times))
                {
                    reader++;
                    // Looping exits to entries while keeping the earlier entries allows zero or
                    // more repetitions.
                    first.Exits.ConnectAll(first.Entries);
                    currentEntries = currentEntries.Concat(first.Exits).ToList();
                }
                else if (reader.CurrentIs(TokenType.Plus))
                {
                    reader++;
                    // Reparsing from the clone builds a second copy of the element: the first is
                    // required once and the second loops, so "x+" means one or more x.
                    var second = ParseNext(previousPos);
                    first.Exits.ConnectAll(second.Entries);
                    second.Exits.ConnectAll(second.Entries);
                    currentEntries = first.Exits.Concat(second.Exits).ToList();
                }
                else if (reader.CurrentIs(TokenType.Pipe))
                {
                    // currentEntries stay unchanged, so the next element connects from the same
                    // atoms as this one.
                    alternative = true;
                    reader++;
                }
                else
                {
                    currentEntries = first.Exits.ToList();
                }
            }

            if (alternative)
            {
                // Every parsed group becomes reachable from virtualStart and contributes its
                // exits.
                entryExitGroups.ForEach(g => virtualStart.Connect(g.Entries));
                currentEntries = currentEntries.Union(entryExitGroups.SelectMany(g => g.Exits)).ToList();
            }

            EntryExitGroup result = new EntryExitGroup();
            result.Entries = virtualStart.Upcoming;
            result.Exits = currentEntries;

            return result;
        }

        private static EntryExitGroup SingleItemGroup(GrammarRuleAtom item)
        {
            EntryExitGroup result = new EntryExitGroup();
            result.Entries = Monads.Yield(item);
            result.Exits = Monads.Yield(item);

            return result;
        }
    }
}
