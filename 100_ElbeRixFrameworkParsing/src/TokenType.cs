/*
 * Enumerates the token kinds the parsing code works with: unmarked punctuation and literal kinds
 * first, then keyword kinds marked with AlphaKeywordToken, some of which list explicit spellings.
 */
namespace ElbeRix.Framework.Parsing
{
    /// <summary>
    /// Unknown comes first, so it is the zero value and the default of any unset TokenType; member
    /// names also appear in Expect's errors, such as "Expected a Semicolon."
    /// </summary>
    public enum TokenType
    {
        Unknown,
        Symbol,
        Equals,
        OpeningParanthesis,
        ClosingParanthesis,
        StringLiteral,
        UnfinishedStringLiteral,
        NumberLiteral,
        LessThan,
        GreaterThan,
        BinaryOperator,
        UnaryOperator,
        Minus,
        Plus,
        Times,
        ThinArrow,
        OpeningBrace,
        ClosingBrace,
        OpeningCurlyBrace,
        ClosingCurlyBrace,
        Colon,
        Semicolon,
        QuestionMark,
        Comma,
        Dot,
        Pipe,

        /// <summary>
        /// From here on, an AlphaKeywordToken with no arguments passes an empty names array.
        /// </summary>
        [AlphaKeywordToken()]
        Like,

        [AlphaKeywordToken()]
        Where,

        [AlphaKeywordToken()]
        Except,

        [AlphaKeywordToken()]
        With,

        [AlphaKeywordToken()]
        Case,

        [AlphaKeywordToken()]
        When,

        [AlphaKeywordToken()]
        Then,

        [AlphaKeywordToken()]
        Else,

        [AlphaKeywordToken()]
        Table,

        [AlphaKeywordToken()]
        Let,

        [AlphaKeywordToken()]
        Set,

        [AlphaKeywordToken()]
        Type,

        [AlphaKeywordToken()]
        If,

        [AlphaKeywordToken()]
        ElseIf,

        [AlphaKeywordToken()]
        End,

        [AlphaKeywordToken()]
        Return,

        [AlphaKeywordToken()]
        Break,

        [AlphaKeywordToken()]
        Continue,

        [AlphaKeywordToken()]
        Error,

        [AlphaKeywordToken()]
        Call,

        [AlphaKeywordToken()]
        For,

        [AlphaKeywordToken()]
        Of,

        [AlphaKeywordToken()]
        Do,

        [AlphaKeywordToken()]
        Done,

        /// <summary>
        /// The name listed for Lambda is the symbol text "=&gt;", not a word.
        /// </summary>
        [AlphaKeywordToken("=>")]
        Lambda,

        /// <summary>
        /// Function lists two names, FUNCTION and FUN, for one token type.
        /// </summary>
        [AlphaKeywordToken("FUNCTION", "FUN")]
        Function,

        [AlphaKeywordToken()]
        As,

        [AlphaKeywordToken()]
        Map,

        [AlphaKeywordToken()]
        Order,

        [AlphaKeywordToken()]
        By,

        /// <summary>
        /// The sort-direction members list the short forms ASC and DESC.
        /// </summary>
        [AlphaKeywordToken("ASC")]
        Ascending,

        [AlphaKeywordToken("DESC")]
        Descending,

        /// <summary>
        /// InLineComment carries no attribute, like the members declared before Like.
        /// </summary>
        InLineComment,
    }
}
