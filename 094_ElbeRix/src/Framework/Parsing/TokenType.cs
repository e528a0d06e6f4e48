/*
 * Enumerates every token kind: punctuation and operators first, then keywords marked with
 * AlphaKeywordToken, and last the in-line comment. Members take implicit numbers, so inserting one
 * shifts the value of every later member, and anything that stores a TokenType as an integer would
 * then see it change.
 */
using System;

namespace ElbeRix.Framework.Parsing
{
	public enum TokenType
	{
		/// <summary>
		/// As member zero, Unknown is the value of any TokenType field left unset.
		/// </summary>
		Unknown,
		Symbol,
		Equals,
		OpeningParanthesis,
		ClosingParanthesis,
		StringLiteral,
		/// <summary>
		/// Kept as a kind separate from StringLiteral for a string literal left unfinished.
		/// </summary>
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
        [AlphaKeywordToken] Like,
        [AlphaKeywordToken] Where,
        [AlphaKeywordToken] Except,
        [AlphaKeywordToken] With,
        [AlphaKeywordToken] Case,
        [AlphaKeywordToken] When,
        [AlphaKeywordToken] Then,
        [AlphaKeywordToken] Else,
        [AlphaKeywordToken] Table,
        [AlphaKeywordToken] Let,
        [AlphaKeywordToken] Set,
        [AlphaKeywordToken] Type,
        [AlphaKeywordToken] If,
        [AlphaKeywordToken] ElseIf,
        [AlphaKeywordToken] End,
        [AlphaKeywordToken] Return,
        [AlphaKeywordToken] Break,
        [AlphaKeywordToken] Continue,
        [AlphaKeywordToken] Error,
        [AlphaKeywordToken] Call,
        [AlphaKeywordToken] For,
        [AlphaKeywordToken] Of,
        [AlphaKeywordToken] Do,
        [AlphaKeywordToken] Done,
        /// <summary>
        /// The attribute on Lambda takes =&gt;, which is not alphabetic, and Function takes two
        /// strings; the plain keyword entries pass no text.
        /// </summary>
        [AlphaKeywordToken("=>")]Lambda,
        [AlphaKeywordToken("FUNCTION", "FUN")]Function,
        [AlphaKeywordToken] As,
        [AlphaKeywordToken] Map,
        [AlphaKeywordToken] Order,
        [AlphaKeywordToken] By,
        [AlphaKeywordToken("ASC")] Ascending,
        [AlphaKeywordToken("DESC")] Descending,
        InLineComment
	}
}
