/*
 * Names the node types of the grammar notation and builds GrammarGrammar, a grammar that describes
 * how grammar text itself is written. The constants are substituted into a template by
 * String.Format, and Grammar.Parse turns the result into the Grammar object when the type
 * initializes, so an error in this text fails the type initializer.
 */
using System;
using ElbeRix.Framework;

namespace ElbeRix.Framework.Parsing
{
    internal static class MetaGrammar
    {
        public const string Rule = @"Rule";
        public const string RuleName = @"RuleName";
        public const string SwallowingTypeName = @"SwallowingTypeName";
        public const string Listing = @"Listing";
        public const string ListingItem = @"ListingItem";
        public const string Atom = @"Atom";
        public const string AtomName = @"AtomName";
        public const string SingleAtom = @"SingleAtom";
        public const string ZeroOrManyAtom =  @"ZeroOrManyAtom";
        public const string ZeroOrOneAtom = @"ZeroOrOneAtom";
        public const string OneOrManyAtom = @"OneOrManyAtom";
        public const string AndListing = @"AndListing";
        public const string OrListing = @"OrListing";
        public const string Parenthesized = @"Parenthesized";
        /// <summary>
        /// After formatting, {0} becomes Rule, so one line reads $Rule = $RuleName (GreaterThan
        /// $SwallowingTypeName)? Equals $Listing Semicolon: a rule is a name, an optional &gt; with
        /// a type to swallow into, =, a listing and ;. An OrListing needs at least two items
        /// separated by Pipe, and an AndListing is one or more items in a row. Items are atoms,
        /// optionally followed by *, ? or +, and an atom is a Symbol or a parenthesized listing.
        /// </summary>
        public static Grammar GrammarGrammar = Grammar.Parse(String.Format(
            @"
            $Grammar = ${0}+;
            ${0} = ${2} (GreaterThan ${3})? Equals ${4} Semicolon;
            ${2} = Symbol;
            ${3} = Symbol;
            ${4} = ${8}|${9};
            ${10} = ${11}|${12}|${13}|${14};
            ${15} = (${16}|${17});
            ${16} = Symbol;
            ${14} = ${15};
            ${11} = ${15} Times;
            ${12} = ${15} QuestionMark;
            ${13} = ${15} Plus;
            ${9} = ${10}+;
            ${8} = ${10} Pipe ${10} (Pipe ${10})*;
            ${17} = OpeningParanthesis ${4} ClosingParanthesis;
        ", new object[]
        {
            Rule, Rule, RuleName,
            SwallowingTypeName, Listing, RuleName,
            SwallowingTypeName, Listing, OrListing,
            AndListing, ListingItem, ZeroOrManyAtom,
            ZeroOrOneAtom, OneOrManyAtom, SingleAtom,
            Atom, AtomName, Parenthesized,
            AtomName, SingleAtom, Atom,
            ZeroOrManyAtom, Atom, ZeroOrOneAtom,
            Atom, OneOrManyAtom, Atom,
            AndListing, ListingItem, OrListing,
            ListingItem, ListingItem, ListingItem,
            Parenthesized, Listing,
        }));
    }
}
