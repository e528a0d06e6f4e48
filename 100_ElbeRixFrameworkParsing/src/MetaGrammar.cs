/*
 * Names the node types of the grammar notation and parses that notation's own description into
 * GrammarGrammar when the class is first used. In it, a rule is a $-prefixed name, an optional
 * GreaterThan and swallowing type name, Equals, a listing and Semicolon; a listing is either items
 * joined by Pipe or a sequence of items; an item is a symbol or parenthesized listing, optionally
 * followed by Times, QuestionMark or Plus.
 */
namespace ElbeRix.Framework.Parsing
{
    internal static class MetaGrammar
    {
        public const string Rule = "Rule";
        public const string RuleName = "RuleName";
        public const string SwallowingTypeName = "SwallowingTypeName";
        public const string Listing = "Listing";
        public const string ListingItem = "ListingItem";
        public const string Atom = "Atom";
        public const string AtomName = "AtomName";
        public const string SingleAtom = "SingleAtom";
        public const string ZeroOrManyAtom = "ZeroOrManyAtom";
        public const string ZeroOrOneAtom = "ZeroOrOneAtom";
        public const string OneOrManyAtom = "OneOrManyAtom";
        public const string AndListing = "AndListing";
        public const string OrListing = "OrListing";
        public const string Parenthesized = "Parenthesized";
        public static Grammar GrammarGrammar = Grammar.Parse("\n            $Grammar = $Rule+;\n            $Rule = $RuleName (GreaterThan $SwallowingTypeName)? Equals $Listing Semicolon;\n            $RuleName = Symbol;\n            $SwallowingTypeName = Symbol;\n            $Listing = $OrListing|$AndListing;\n            $ListingItem = $ZeroOrManyAtom|$ZeroOrOneAtom|$OneOrManyAtom|$SingleAtom;\n            $Atom = ($AtomName|$Parenthesized);\n            $AtomName = Symbol;\n            $SingleAtom = $Atom;\n            $ZeroOrManyAtom = $Atom Times;\n            $ZeroOrOneAtom = $Atom QuestionMark;\n            $OneOrManyAtom = $Atom Plus;\n            $AndListing = $ListingItem+;\n            $OrListing = $ListingItem Pipe $ListingItem (Pipe $ListingItem)*;\n            $Parenthesized = OpeningParanthesis $Listing ClosingParanthesis;\n        ");
    }
}
