/*
 * Turns script text into syntax trees. A Tokenizer produces tokens, a TokenReader walks them, and
 * recursive-descent methods build the nodes: statements are chosen by their leading keyword, and
 * every expression goes through ParseExpression. ParseExpression builds a flat infix list of
 * operands and operators. It folds postfix forms (member access, calls, typed record literals,
 * generic specializations, ORDER BY, ->) into the preceding operand, and hands trailing clauses
 * (comma, WHERE, WITH, EXCEPT) to their own parsers. ConvertToPostfix then reorders the list. All
 * sub-parsers share one reader and usually stop on the token matched by a caller-supplied until
 * predicate, leaving the reader there for the caller to act on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using ElbeRix.Flow.Engine.Core;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
	/// <summary>
	/// Parses a sequence of tokens into a parse tree (as described by the CompiledProgram class).
	/// The syntax is based on a subset of the SQL syntax, but is modified for the needs
	/// of a program (and not just an query). Examples:
	/// LET tableWithUpdatedField = tableWithField WITH [field: 2];
	/// </summary>
	internal class ExpressionParser
	{
		/// <summary>
		/// Backing field for Delegate. ParseTypeContents and ParseFunctionSignature build their own
		/// parsers and never set it, so a parse does not need one.
		/// </summary>
		private IExpressionParserDelegate parserDelegate;

		/// <summary>
		/// The kind of the last node ConvertToPostfix accepted. It rejects two operands in a row, a
		/// binary operator with no left operand, and a unary operator right after an operand. None
		/// is the state before the first node.
		/// </summary>
		private enum ShuntingState
		{
			None,
			Operand,
			Operator,
			UnaryOperator
		}

		/// <summary>
		/// Every callback reads this property at the moment it fires rather than capturing it, so
		/// replacing the delegate mid-parse affects only later callbacks.
		/// </summary>
		public IExpressionParserDelegate Delegate
		{
			get { return parserDelegate; }
			set
			{
				parserDelegate = value;
			}
		}

		/// <summary>
		/// Parses the whole string as one expression. No terminator predicate is used, so parsing
		/// ends at end of text or when a trailing clause such as WHERE consumes the rest.
		/// </summary>
		public CompiledExpression CompileExpression(string expression)
		{
			if (expression == null)
				throw new ArgumentNullException("expression");

			Tokenizer tokenizer = new Tokenizer();
			var tokens = tokenizer.Tokenize(expression);
			var reader = new TokenReader(expression, tokens);
			// The statement-opener list is passed to SuppressingKeywords before the first token is
			// read, since a bare expression contains no statements.
			return CompileExpression(reader.SuppressingKeywords(statementOpeners));
		}

		/// <summary>
		/// Tokenizes the whole text and parses it as a statement list. Unlike CompileExpression, it
		/// does not call SuppressingKeywords first, so the first token can be a statement keyword.
		/// </summary>
		public CompiledProgram CompileProgram(string program, bool tolerant)
		{
			Tokenizer tokenizer = new Tokenizer();
			var tokens = tokenizer.Tokenize(program);
			var reader = new TokenReader(program, tokens);
			return CompileProgram(reader);
		}

		/// <summary>
		/// The reader must not have been read yet. The first Read places it on the first token,
		/// which every parse method expects as Current.
		/// </summary>
		internal CompiledProgram CompileProgram(TokenReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			reader.Read();
			// ParseStatements runs without an until predicate, so it reads to end of text. A
			// failing statement becomes a ParserErrorNode when a semicolon follows it, and
			// otherwise the exception propagates.
			var program =
				new CompiledProgram
					{
						Statements = ParseStatements(reader).ToList()
					};
			return program;
		}

		/// <summary>
		/// Same positioning rule as the program overload. The postfix node list from
		/// ParseExpression is wrapped in one ExpressionNode.
		/// </summary>
		internal CompiledExpression CompileExpression(TokenReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			reader.Read();
			var program = new CompiledExpression(new ExpressionNode(ParseExpression(reader)));
			return program;
		}

		/// <summary>
		/// Reuses the type-declaration grammar by wrapping the text as a full statement. For
		/// example, "[a, b: simple]" becomes "type t = [a, b: simple];", which yields field a as a
		/// bare simple field and field b typed simple. The declaration is then evaluated in an
		/// EmptyScope, and only the resulting TypeValue's complex contents are returned, so the
		/// name t does not appear in the result.
		/// </summary>
		internal static IComplexContents ParseTypeContents(string typeContents)
		{
			typeContents = "type t = " + typeContents + ";";
			var parser = new ExpressionParser();
			Tokenizer tokenizer = new Tokenizer();
			var tokens = tokenizer.Tokenize(typeContents);
			var reader = new TokenReader(typeContents, tokens);
			reader.Read();
			TypeDeclarationStatementNode node =
				parser.ParseTypeDeclarationStatement(reader)
				as TypeDeclarationStatementNode;
			TypeValue value = node.Evaluate(new EmptyScope(false));
			return value.ComplexContents;
		}

		/// <summary>
		/// Prefixes the text with the FUNCTION keyword and appends a semicolon, then parses it as a
		/// function declaration ending at that semicolon. For example, "(a, b) =&gt; a" becomes
		/// "function(a, b) =&gt; a;", whose expression body is turned into a single return
		/// statement.
		/// </summary>
		internal static ParsedFunctionSignature ParseFunctionSignature(string signature)
		{
			signature = "function" + signature + ";";
			var parser = new ExpressionParser();
			Tokenizer tokenizer = new Tokenizer();
			var tokens = tokenizer.Tokenize(signature);
			var reader = new TokenReader(signature, tokens).SuppressingKeywords(statementOpeners);
			reader.Read();
			FunctionDeclarationNode node = parser.ParseFunctionDeclarationStatement(reader,
				t => t.Type == Tokenizer.TokenType.Semicolon);
			// A DO or curly body with several statements, or with anything other than one RETURN,
			// is rejected here.
			ReturnStatementNode retNode = node.Body.SingleOrDefault() as ReturnStatementNode;
			if (retNode == null)
				throw new SyntaxException("Function signature bodies must consist of a single return statement.");
			return new ParsedFunctionSignature(node);
		}

		/// <summary>
		/// The public entry for callers that must stop at a given token. Unlike the private
		/// ParseExpression overloads it refuses a null predicate, and it returns the postfix list
		/// wrapped as a single ExpressionNode.
		/// </summary>
		internal ExpressionNode ParseExpressionUntil(TokenReader reader, Predicate<Tokenizer.Token> until)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			if (until == null)
				throw new ArgumentNullException("until");

			return new ExpressionNode(ParseExpression(reader, until));
		}

		/// <summary>
		/// The result is postfix order. Given x op1 y op2 z: if op2 has higher Precedence than op1,
		/// op1 stays on the stack and the output is x y z op2 op1. With equal precedence the &lt;=
		/// test pops op1 first, giving x y op1 z op2, so operators of one precedence level
		/// associate to the left.
		/// </summary>
		private IEnumerable<SyntaxTreeNode> ConvertToPostfix(IEnumerable<SyntaxTreeNode> nodes)
		{
			// Convert the infix notation to postfix notation using the Shunting yard algorithm
			// taking the right operator precedence into account
			// https://en.wikipedia.org/wiki/Shunting-yard_algorithm
			List<SyntaxTreeNode> returnedResults = new List<SyntaxTreeNode>();
			// Pending operators. Unary operators are pushed without popping anything; they wait
			// until a later binary operator of equal or higher precedence arrives, or until the
			// end.
			Stack<OperatorNode> operatorStack = new Stack<OperatorNode>();
			ShuntingState state = ShuntingState.None;
			foreach (var node in nodes)
			{
				if (node is OperatorNode)
				{
					OperatorNode opNode = node as OperatorNode;
					if (opNode.IsUnary)
					{
						// A unary operator may appear at the start, after a binary operator, or
						// after another unary operator, but never directly after an operand.
						if (state == ShuntingState.Operand)
							throw new SyntaxException("Unexpected operator");
						operatorStack.Push(opNode);
						state = ShuntingState.UnaryOperator;
					}
					else
					{
						// A binary operator must follow an operand, so input such as "* a"
						// starting with a binary form or "a + + b" fails here.
						if (state != ShuntingState.Operand)
							throw new SyntaxException("Unexpected operator");
						var opPrecedence = opNode.Precedence;
						// Pops every stacked operator that binds at least as tightly as the new
						// one before pushing it.
						while (operatorStack.Count > 0 && opPrecedence <= operatorStack.Peek().Precedence)
							returnedResults.Add(operatorStack.Pop());
						operatorStack.Push(opNode);
						state = ShuntingState.Operator;
					}
				}
				else if (node is OperandNode)
				{
					// Two adjacent operands, for example a symbol followed by a number, are
					// rejected; postfix forms such as calls have already been merged into one
					// operand by ParseExpression.
					if (state == ShuntingState.Operand)
					{
						throw new SyntaxException("Unexpected operand");
					}
					returnedResults.Add(node);
					state = ShuntingState.Operand;
				}
			}
			// Remaining operators come out in stack order, so the most recently pushed is emitted
			// first.
			while (operatorStack.Count > 0)
				returnedResults.Add(operatorStack.Pop());

			// An empty list (state None) or a trailing operator both end here. Empty expressions
			// are only possible through the early return in ParseExpression, which never calls
			// this method.
			if (state != ShuntingState.Operand)
				throw new SyntaxException("Expected an operand");

			return returnedResults;
		}

		/// <summary>
		/// The core expression loop. Each pass either parses a new node, or, when the last node is
		/// an operand followed by a postfix token, replaces that operand with a larger node. It
		/// then advances and checks for a stop or a trailing clause. allowEofBeforeUntil lets end
		/// of text end the expression even though an until predicate was given; WHERE filters, WITH
		/// conditions and ORDER BY clauses use it.
		/// </summary>
		private IEnumerable<SyntaxTreeNode> ParseExpression(TokenReader reader, Predicate<Tokenizer.Token> until, bool allowEofBeforeUntil)
		{
			List<SyntaxTreeNode> nodes = new List<SyntaxTreeNode>();
			reader.SuppressingKeywords(statementOpeners);
			// An empty expression is returned as an empty list, not passed through
			// ConvertToPostfix, which would reject it. This is only an error when a terminator was
			// expected and end of text is not allowed.
			if (reader.IsAtEnd)
			{
				if (until == null || allowEofBeforeUntil)
					return nodes;
				throw new SyntaxException("Unexpected end of text");
			}

			while (true)
			{
				// The last node decides the path. After an operand, a dot, ->, ( or [ extends that
				// operand instead of starting a new node.
				SyntaxTreeNode last = nodes.LastOrDefault();
				bool parseNext;
				if (last is OperandNode)
				{
					if (reader.CurrentIsAny(new[]
						{
							Tokenizer.TokenType.Dot,
							Tokenizer.TokenType.ThinArrow,
							Tokenizer.TokenType.OpeningParanthesis,
							Tokenizer.TokenType.OpeningBrace
						}))
						parseNext = false;
					else if (reader.CurrentIs(Tokenizer.TokenType.LessThan) && IsGenericParameterList(reader.Clone()))
						parseNext = false;
					else
						parseNext = !reader.CurrentIs(Tokenizer.TokenType.Order) || !reader.NextIs(Tokenizer.TokenType.By);
				}
				else
					parseNext = true;

				if (parseNext)
				{
					// The nodes collected so far are passed along so that a minus or a times can
					// be classified as binary or unary.
					nodes.Add(ParseNextExpressionNode(reader, nodes, until));
				}
				else
				{
					// The operand being extended. Replacing it in place keeps the list flat:
					// "a.b.c" ends as one DotAccessorNode for c whose target is the
					// DotAccessorNode for b on a.
					OperandNode lvalue = nodes.LastOrDefault() as OperandNode;
					if (reader.CurrentIs(Tokenizer.TokenType.Dot))
					{
						Monads.Do(Delegate, x => x.OnBeforeParseDot(reader.Current, lvalue));
						// The member name must follow the dot directly. The reader is then moved
						// onto it, and the loop's Read below moves past it.
						if (!reader.NextIs(Tokenizer.TokenType.Symbol))
							throw new SyntaxException("Expected member name", reader.Current);
						reader.Read();
						string memberName = reader.ExtractCurrent();
						DotAccessorNode dotNode = new DotAccessorNode(memberName, lvalue);
						if (lvalue != null)
							Monads.Do(Delegate, x => x.OnAfterParseDot(reader.Current, lvalue, dotNode));
						nodes.Remove(last);
						nodes.Add(dotNode);
					}
					else if (reader.CurrentIs(Tokenizer.TokenType.Order))
					{
						nodes.Remove(last);
						// ORDER BY wraps only the last operand, not the whole expression so far.
						// When ParseOrderByExpression stopped on the caller's terminator, the
						// method returns at once so the Read below cannot step past that token.
						nodes.Add(ParseOrderByExpression(reader, Monads.Yield<SyntaxTreeNode>(last), until));
						if (until != null && until(reader.Current))
							return ConvertToPostfix(nodes);
					}
					else if (reader.CurrentIs(Tokenizer.TokenType.ThinArrow))
					{
						if (nodes.Count == 0)
							throw new SyntaxException("Unexpected -> operator", reader.Current);
						nodes.Remove(last);
						// The inline form of the block stops at the outer terminator or at another
						// ->, so "a -> x -> y" builds one ScopeNode, and the second arrow is then
						// applied to that node.
						nodes.Add(ParseScopedBlock(reader, lvalue,
							t => (until != null && until(t)) || t.Type == Tokenizer.TokenType.ThinArrow));
						// Stepping back lets the Read further down land on the same -> again, so
						// the next pass handles it. A curly block ends on its closing brace
						// instead, and that brace is simply read past.
						if (reader.CurrentIs(Tokenizer.TokenType.ThinArrow))
							reader.Back(1);
					}
					else if (reader.CurrentIs(Tokenizer.TokenType.OpeningBrace) || reader.CurrentIs(Tokenizer.TokenType.LessThan))
					{
						if (reader.CurrentIs(Tokenizer.TokenType.OpeningBrace))
						{
							nodes.Remove(last);
							// A record literal right after an operand is a typed literal, such as
							// "Point[x: 1]", with the operand as its explicit type.
							nodes.Add(ParseRecordLiteral(reader, lvalue));
						}
						else
						{
							// ToList forces the lazy ParseGenericTypeSpecialization iterator right
							// here, so the reader has moved to the closing > before the node joins
							// the list.
							var specializationNode = new SpecializationNode
								{
									GenericValueExpression = lvalue,
									TypeValueExpressions = ParseGenericTypeSpecialization(reader).ToList()
								};
							nodes.Remove(last);
							nodes.Add(specializationNode);
						}

						// Both branches leave the reader on their closing ] or >. They therefore
						// advance and do their own end and terminator checks here, then continue
						// with the next token without reaching the clause checks below.
						if (!reader.Read())
						{
							if (until != null && !allowEofBeforeUntil)
								throw new SyntaxException("Unexpected end of text");
							break;
						}
						if (until != null && reader.Current != null && until(reader.Current))
							break;
						continue;
					}
					else
					{
						// The only remaining postfix token is an opening parenthesis, so the
						// operand becomes the function being called. The parameter parser leaves
						// the reader on the closing parenthesis.
						var callNode = new FunctionCallNode
							{
								FunctionExpression = new ExpressionNode(lvalue),
								ParameterNodes = new List<OperandNode>()
							};
						ParseFunctionCallParameterList(reader, callNode);
						nodes.Remove(last);
						nodes.Add(callNode);
					}
				}

				// Covers constructs that already left the reader on a terminating semicolon, such
				// as a DO-bodied function that stepped onto it. Stopping here keeps the Read below
				// from skipping it.
				if (reader.CurrentIs(Tokenizer.TokenType.Semicolon) && until != null && until(reader.Current))
					break;

				// Running out of tokens is an error only when a terminator was required and end of
				// text is not allowed; otherwise it ends the expression normally.
				if (!reader.Read())
				{
					if (until != null && !allowEofBeforeUntil)
						throw new SyntaxException("Unexpected end of text");
					break;
				}

				// The reader is left on the terminator for the caller. This check comes before the
				// comma test, so callers that stop on commas, such as call parameters and record
				// fields, never produce tuples.
				if (until != null && reader.Current != null && until(reader.Current))
					break;

				// A comma starts a tuple whose first member is everything parsed so far. For "a +
				// 1, b" the first member is the postfix list a 1 +.
				if (reader.CurrentIs(Tokenizer.TokenType.Comma))
				{
					if (nodes.Count == 0)
						throw new SyntaxException("Unexpected comma", reader.Current);
					return Monads.Yield<SyntaxTreeNode>(ParseTuple(reader, ConvertToPostfix(nodes), until));
				}

				// An optional "AS name" gives WHERE, WITH and EXCEPT WHERE an alias, as in "rows
				// AS r WHERE r.x > 1". Plain EXCEPT does not receive it. MAP's source stops at AS
				// through its terminator check above, before this test is reached.
				string alias = null;
				if (reader.CurrentIs(Tokenizer.TokenType.As) && reader.NextIs(Tokenizer.TokenType.Symbol))
				{
					if (nodes.Count == 0)
						throw new SyntaxException("Unexpected AS operator", reader.Current);
					reader.Read();
					alias = reader.ExtractCurrent();
					reader.Read();
				}

				// WHERE, WITH and EXCEPT each take over the rest of the expression. Everything
				// parsed so far becomes their postfix source, and their node is returned as the
				// only element.
				if (reader.CurrentIs(Tokenizer.TokenType.Where))
				{
					if (nodes.Count == 0)
						throw new SyntaxException("Unexpected WHERE operator", reader.Current);
					WhereNode whereNode = ParseWhereExpression(reader, ConvertToPostfix(nodes), alias, until);
					return Monads.Yield<SyntaxTreeNode>(whereNode);
				}

				if (reader.CurrentIs(Tokenizer.TokenType.With))
				{
					if (nodes.Count == 0)
						throw new SyntaxException("Unexpected WITH operator", reader.Current);
					UpdatingNode updatingNode = ParseWithExpression(reader, ConvertToPostfix(nodes), alias, until);
					return Monads.Yield<SyntaxTreeNode>(updatingNode);
				}

				if (reader.CurrentIs(Tokenizer.TokenType.Except))
				{
					if (nodes.Count == 0)
						throw new SyntaxException("Unexpected EXCEPT operator", reader.Current);
					// EXCEPT directly followed by WHERE is a filtered removal; otherwise the
					// right-hand side is parsed as an expression.
					if (reader.NextIs(Tokenizer.TokenType.Where))
						return Monads.Yield<SyntaxTreeNode>(ParseExceptWhereExpression(reader, ConvertToPostfix(nodes), until, alias));
					return Monads.Yield<SyntaxTreeNode>(ParseExceptExpression(reader, ConvertToPostfix(nodes), until));
				}
			}
			// Reached only through a break, when the terminator or end of text ended the
			// expression.
			return ConvertToPostfix(nodes);
		}

		private IEnumerable<SyntaxTreeNode> ParseExpression(TokenReader reader)
		{
			return ParseExpression(reader, null, false);
		}

		private IEnumerable<SyntaxTreeNode> ParseExpression(TokenReader reader, Predicate<Tokenizer.Token> until)
		{
			return ParseExpression(reader, until, false);
		}

		/// <summary>
		/// Builds one node from the current token, or from the whole construct it opens. Bracketed
		/// constructs leave the reader on their closing token, and the caller's loop then reads
		/// past it.
		/// </summary>
		private SyntaxTreeNode ParseNextExpressionNode(TokenReader reader, IEnumerable<SyntaxTreeNode> previous, Predicate<Tokenizer.Token> until)
		{
			if (reader.IsAtEnd)
				throw new InvalidOperationException("Reader must not be at the end.");

			if (reader.CurrentIs(Tokenizer.TokenType.Symbol))
			{
				var node = new SymbolNode(reader.ExtractCurrent());
				Monads.Do(Delegate, x => x.OnParseVariable(reader.Current, node));
				return node;
			}
			if (reader.CurrentIs(Tokenizer.TokenType.Function))
			{
				return ParseFunctionDeclarationStatement(reader, until);
			}
			if (reader.CurrentIs(Tokenizer.TokenType.StringLiteral))
			{
				string literal = reader.ExtractCurrent();
				// Drops the first and last characters, which are the delimiters, and keeps the
				// inner text exactly as written. A five-character quoted token for abc yields abc.
				var node = new StringLiteralNode(literal.Substring(1, literal.Length - 2));
				Monads.Do(Delegate, x => x.OnParseStringLiteral(reader.Current, node));
				return node;
			}
			if (reader.CurrentIs(Tokenizer.TokenType.NumberLiteral))
			{
				var node = new NumericLiteralNode(reader.ExtractCurrent());
				Monads.Do(Delegate, x => x.OnParseNumericLiteral(reader.Current, node));
				return node;
			}
			// Minus and times are binary only right after an operand. In "a - b" the minus is
			// binary; in "a * -b" the minus follows an operator, so it becomes the unary form.
			if (reader.CurrentIs(Tokenizer.TokenType.Minus) || reader.CurrentIs(Tokenizer.TokenType.Times))
			{
				SyntaxTreeNode previousNode = previous.LastOrDefault();
				if (previousNode != null && previousNode is OperandNode)
				{
					var node = new OperatorNode(reader.ExtractCurrent());
					Monads.Do(Delegate, x => x.OnParseBinaryOperator(reader.Current, node));
					return node;
				}
				else
				{
					string unaryOperator = reader.CurrentIs(Tokenizer.TokenType.Minus)
						? OperatorNode.UnaryMinunsString
						: OperatorNode.UnaryTimesString;
					var node = new OperatorNode(unaryOperator);
					Monads.Do(Delegate, x => x.OnParseUnaryOperator(reader.Current, node));
					return node;
				}
			}
			// A < reaching this point is a comparison, because generic specializations were
			// already split off in ParseExpression. A < with no left operand also ends up here,
			// and ConvertToPostfix then rejects it.
			if (reader.CurrentIsAny(new[]
				{
					Tokenizer.TokenType.BinaryOperator,
					Tokenizer.TokenType.Equals,
					Tokenizer.TokenType.LessThan,
					Tokenizer.TokenType.GreaterThan,
					Tokenizer.TokenType.Plus
				}))
			{
				var node = new OperatorNode(reader.ExtractCurrent());
				Monads.Do(Delegate, x => x.OnParseBinaryOperator(reader.Current, node));
				return node;
			}
			if (reader.CurrentIs(Tokenizer.TokenType.UnaryOperator))
			{
				var node = new OperatorNode(reader.ExtractCurrent());
				Monads.Do(Delegate, x => x.OnParseUnaryOperator(reader.Current, node));
				return node;
			}
			if (reader.CurrentIs(Tokenizer.TokenType.OpeningParanthesis))
				return ParseParanthesizedExpression(reader);
			if (reader.CurrentIs(Tokenizer.TokenType.OpeningCurlyBrace))
				return ParseLambdaExpression(reader);
			if (reader.CurrentIs(Tokenizer.TokenType.OpeningBrace))
				return ParseRecordLiteral(reader);
			if (reader.CurrentIs(Tokenizer.TokenType.UnfinishedStringLiteral))
				throw new SyntaxException("String literal not closed", reader.Current);
			if (reader.CurrentIs(Tokenizer.TokenType.Case))
				return ParseCaseExpression(reader);
			if (reader.CurrentIs(Tokenizer.TokenType.Table))
				return ParseTableExpression(reader);
			if (reader.CurrentIs(Tokenizer.TokenType.Map))
				return ParseMapExpression(reader);

			// Anything else, including a statement keyword inside an expression, is reported with
			// the token's own text.
			throw new SyntaxException(string.Format("Unexpected token '{0}'", reader.ExtractCurrent()), reader.Current);
		}

		/// <summary>
		/// Lookahead on a cloned reader; it advances the clone freely. It accepts &lt; followed by
		/// one or more symbols, separated by commas and each possibly followed by a nested list,
		/// then &gt;. "&lt;T, U&gt;" passes, while "&lt;&gt;" and "&lt;1&gt;" fail. A nested call
		/// continues on the same clone.
		/// </summary>
		private bool IsGenericParameterList(TokenReader reader)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.LessThan))
				return false;

			bool hasParameters = false;
			reader.Read();
			while (!reader.IsAtEnd)
			{
				if (reader.CurrentIs(Tokenizer.TokenType.GreaterThan))
				{
					reader.Read();
					// An empty pair of angle brackets returns false, because no symbol set
					// hasParameters.
					return hasParameters;
				}
				if (!reader.CurrentIs(Tokenizer.TokenType.Symbol))
					return false;
				hasParameters = true;
				reader.Read();
				if (reader.CurrentIs(Tokenizer.TokenType.Comma))
					reader.Read();
				else if (reader.CurrentIs(Tokenizer.TokenType.LessThan) && !IsGenericParameterList(reader))
					return false;
			}
			return false;
		}

		/// <summary>
		/// Called with the reader on the first comma. Each further member is parsed up to the next
		/// comma or the outer terminator. For "a, b + 1, c" the result has three members, and the
		/// reader ends on the outer terminator.
		/// </summary>
		private TupleLiteralNode ParseTuple(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, Predicate<Tokenizer.Token> until)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.Comma))
				throw new InvalidOperationException("Reader must be at the first comma of the tuple");

			Monads.Do(Delegate, x => x.OnParseNextTupleField(reader.Current));
			reader.Read();
			var node = new TupleLiteralNode();
			node.Members.Add(new ExpressionNode(alreadyParsed));
			while (true)
			{
				// A comma followed by end of text, as in a trailing "a, b,", fails here.
				if (reader.IsAtEnd)
					throw new SyntaxException("Unexpected end of tuple");
				var member = ParseExpression(reader,
					t => (until != null && until(t)) || t.Type == Tokenizer.TokenType.Comma);
				node.Members.Add(new ExpressionNode(member));
				if (reader.CurrentIs(Tokenizer.TokenType.Comma))
				{
					Monads.Do(Delegate, x => x.OnParseNextTupleField(reader.Current));
					reader.Read();
				}
				else
					break;
			}
			return node;
		}

		/// <summary>
		/// The source is everything before WHERE. The filter runs up to an ORDER token or the
		/// caller's terminator, and end of text also ends it. In "t WHERE x &gt; 1 ORDER BY x" the
		/// filter is "x &gt; 1" and the reader stays on ORDER.
		/// </summary>
		private WhereNode ParseWhereExpression(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, string alias, Predicate<Tokenizer.Token> until)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.Where))
				throw new InvalidOperationException("Reader must be at the where token");

			var sourceExpressionNode = new ExpressionNode(alreadyParsed);
			Monads.Do(Delegate, x => x.OnBeforeParseWhereExpression(reader.Current, sourceExpressionNode, alias));
			reader.Read();
			var node = new WhereNode
				{
					Alias = alias,
					SourceExpressionNode = sourceExpressionNode,
					FilterExpressionNode = new ExpressionNode(ParseExpression(reader,
						t => t.Type == Tokenizer.TokenType.Order || (until != null && until(t)), true))
				};
			Monads.Do(Delegate, x => x.OnAfterParseWhereExpression(node));
			return node;
		}

		/// <summary>
		/// Called on the -&gt; token. A curly-brace block holds full statements up to the closing
		/// brace. Any other form is one expression ending at the given predicate, stored as a
		/// single return statement, so "r -&gt; r.x" returns r.x with r as the head.
		/// </summary>
		private ScopeNode ParseScopedBlock(TokenReader reader, OperandNode head, Predicate<Tokenizer.Token> until)
		{
			var node = new ScopeNode { Head = head };
			Tokenizer.Token thinArrowToken = reader.Current;
			reader.Read();
			Monads.Do(Delegate, x => x.OnBeforeParseScopedBlock(node, thinArrowToken,
				reader.CurrentIs(Tokenizer.TokenType.OpeningCurlyBrace) ? reader.Current : null));
			if (reader.CurrentIs(Tokenizer.TokenType.OpeningCurlyBrace))
			{
				reader.Read();
				node.Statements.AddRange(ParseStatements(reader, t => t.Type == Tokenizer.TokenType.ClosingCurlyBrace));
			}
			else
			{
				node.Statements.Add(new ReturnStatementNode { ReturnValue = ParseExpressionUntil(reader, until) });
			}
			Monads.Do(Delegate, x => x.OnAfterParseScopedBlock(node));
			return node;
		}

		/// <summary>
		/// Reads one or more record literals after WITH, separated by commas, each with an optional
		/// WHERE condition. "t WITH [x: 1] WHERE y &gt; 0, [x: 2]" produces two reassignments, and
		/// only the first is conditional.
		/// </summary>
		private UpdatingNode ParseWithExpression(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, string alias, Predicate<Tokenizer.Token> until)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.With))
				throw new InvalidOperationException("Reader must be at the with token");

			var sourceExpressionNode = new ExpressionNode(alreadyParsed);
			Monads.Do(Delegate, x => x.OnBeforeParseWith(reader.Current, sourceExpressionNode));
			reader.Read();
			var node = new UpdatingNode { SourceExpressionNode = sourceExpressionNode };
			while (true)
			{
				RecordLiteralNode record = ParseRecordLiteral(reader);
				node.Reassignments.Add(new UpdatingNode.Reassignment(record));
				// ParseRecordLiteral stops on the closing ], so this read moves to whatever
				// follows the record.
				reader.Read();
				if (reader.CurrentIs(Tokenizer.TokenType.Where))
				{
					Monads.Do(Delegate, x => x.OnBeforeParseWithWhereClause(reader.Current));
					reader.Read();
					var whereExpression = ParseExpression(reader,
						t => (until != null && until(t)) || t.Type == Tokenizer.TokenType.Comma, true);
					node.Reassignments.Last().WhereExpressionOrNull = new ExpressionNode(whereExpression);
				}
				if (reader.CurrentIs(Tokenizer.TokenType.Comma))
					reader.Read();
				// Ends at the outer terminator or end of text. Any other token starts the next
				// pass, where ParseRecordLiteral expects another [.
				if ((until != null && until(reader.Current)) || reader.IsAtEnd)
				{
					Monads.Do(Delegate, x => x.OnAfterParseWith(node));
					return node;
				}
			}
		}

		/// <summary>
		/// Parses the clauses after ORDER BY, separated by commas, each with an optional ASC or
		/// DESC. "ORDER BY a DESC, b" produces a descending clause for a and an ascending clause
		/// for b.
		/// </summary>
		private OrderByNode ParseOrderByExpression(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, Predicate<Tokenizer.Token> until)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.Order) || !reader.NextIs(Tokenizer.TokenType.By))
				throw new InvalidOperationException("Reader must be at the ORDER and BY tokens");

			var tableExpressionNode = new ExpressionNode(alreadyParsed);
			Monads.Do(Delegate, x => x.OnBeforeParseOrderBy(tableExpressionNode, reader.Current));
			// The two reads step over ORDER and then BY, with a callback between them.
			reader.Read();
			Monads.Do(Delegate, x => x.OnBeforeParseOrderClause(reader.Current));
			reader.Read();
			var node = new OrderByNode { TableExpressionNode = tableExpressionNode };
			while (true)
			{
				var orderExpression = ParseExpression(reader,
					t => (until != null && until(t))
						|| t.Type == Tokenizer.TokenType.Comma
						|| t.Type == Tokenizer.TokenType.Ascending
						|| t.Type == Tokenizer.TokenType.Descending,
					true);
				// Only an explicit DESC sets Descending; ASC or no direction both leave it false.
				bool descending = reader.CurrentIs(Tokenizer.TokenType.Descending);
				var evaluator = new ExpressionNode(orderExpression);
				node.OrderClauses.Add(new OrderByNode.OrderByClause { Evaluator = evaluator, Descending = descending });
				// The delegate gets the direction token here. On the comma path below it is called
				// again with null.
				if (reader.CurrentIsAny(new[] { Tokenizer.TokenType.Ascending, Tokenizer.TokenType.Descending }))
				{
					Monads.Do(Delegate, x => x.OnAfterParseOrderClause(evaluator, reader.Current));
					reader.Read();
				}
				if (reader.CurrentIs(Tokenizer.TokenType.Comma))
				{
					Monads.Do(Delegate, x => x.OnAfterParseOrderClause(evaluator, null));
					Monads.Do(Delegate, x => x.OnBeforeParseOrderClause(reader.Current));
					reader.Read();
				}
				if ((until != null && until(reader.Current)) || reader.IsAtEnd)
				{
					Monads.Do(Delegate, x => x.OnAfterParseOrderBy(node));
					return node;
				}
			}
		}

		/// <summary>
		/// The removal expression runs to the caller's terminator, and end of text is accepted only
		/// when no terminator was given.
		/// </summary>
		private ExceptNode ParseExceptExpression(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, Predicate<Tokenizer.Token> until)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.Except))
				throw new InvalidOperationException("Reader must be at the except token");

			var sourceExpressionNode = new ExpressionNode(alreadyParsed);
			Monads.Do(Delegate, x => x.OnBeforeParseExceptExpression(reader.Current, sourceExpressionNode));
			reader.Read();
			var node = new ExceptNode
				{
					SourceExpressionNode = sourceExpressionNode,
					RecordExpressionNode = new ExpressionNode(ParseExpression(reader, until))
				};
			Monads.Do(Delegate, x => x.OnAfterParseExceptExpression(node));
			return node;
		}

		/// <summary>
		/// Both reads skip EXCEPT and WHERE. Unlike the WHERE clause, the filter does not stop at
		/// ORDER, and it gets no end-of-text allowance when a terminator is set.
		/// </summary>
		private ExceptWhereNode ParseExceptWhereExpression(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, Predicate<Tokenizer.Token> until, string alias)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.Except))
				throw new InvalidOperationException("Reader must be at the except token");
			if (!reader.NextIs(Tokenizer.TokenType.Where))
				throw new InvalidOperationException("Reader's next token must be the where token");

			var sourceExpressionNode = new ExpressionNode(alreadyParsed);
			Tokenizer.Token exceptToken = reader.Current;
			reader.Read();
			Monads.Do(Delegate, x => x.OnBeforeParseExceptWhereExpression(exceptToken, reader.Current, sourceExpressionNode, alias));
			reader.Read();
			var node = new ExceptWhereNode
				{
					Alias = alias,
					SourceExpressionNode = sourceExpressionNode,
					FilterExpressionNode = new ExpressionNode(ParseExpression(reader, until))
				};
			Monads.Do(Delegate, x => x.OnAfterParseExceptWhereExpression(node));
			return node;
		}

		/// <summary>
		/// Parses "TABLE(a, b, c)" into a list of field names and leaves the reader on the closing
		/// parenthesis. "TABLE()" gives an empty list.
		/// </summary>
		private TableNode ParseTableExpression(TokenReader reader)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.Table))
				throw new InvalidOperationException("Reader must be at the table token");
			if (!reader.NextIs(Tokenizer.TokenType.OpeningParanthesis))
				throw new SyntaxException("Expected (", reader.Current);

			Tokenizer.Token tableToken = reader.Current;
			reader.Read();
			reader.Read();
			var node = new TableNode();
			while (true)
			{
				if (reader.CurrentIs(Tokenizer.TokenType.Symbol))
				{
					node.FieldNames.Add(reader.ExtractCurrent());
					reader.Read();
				}
				// The parenthesis must be closed before the text ends; the error points at the
				// TABLE token.
				if (reader.IsAtEnd)
					throw new SyntaxException("Unexpected end of table declaration", tableToken);
				if (reader.CurrentIs(Tokenizer.TokenType.Comma))
					reader.Read();
				else if (reader.CurrentIs(Tokenizer.TokenType.ClosingParanthesis))
					break;
				else
					throw new SyntaxException("Unexpected token", reader.Current);
			}
			return node;
		}

		/// <summary>
		/// Parses "MAP source AS [mapping]", such as "MAP t AS [x: a + 1]". The source ends at AS
		/// and must not run to end of text. The reader ends on the mapping's closing ].
		/// </summary>
		private MapNode ParseMapExpression(TokenReader reader)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.Map))
				throw new InvalidOperationException("Reader must be at the map token");

			Monads.Do(Delegate, x => x.OnBeforeParseMapExpression(reader.Current));
			reader.Read();
			var sourceExpressionNode = new ExpressionNode(ParseExpression(reader, t => t.Type == Tokenizer.TokenType.As));
			Monads.Do(Delegate, x => x.OnParseMapAsExpression(sourceExpressionNode, reader.Current));
			// Steps over AS onto the [ that the check below requires.
			reader.Read();
			var node = new MapNode();
			node.SourceExpressionNode = sourceExpressionNode;
			if (!reader.CurrentIs(Tokenizer.TokenType.OpeningBrace))
				throw new SyntaxException("Expected '['");
			RecordLiteralNode mapping = ParseRecordLiteral(reader);
			node.MappingExpression = mapping;
			Monads.Do(Delegate, x => x.OnAfterParseMapExpression(node));
			return node;
		}

		/// <summary>
		/// Parses "CASE WHEN c THEN r ... [ELSE e] END" and leaves the reader on END. Each pass
		/// needs WHEN as the current token, because a THEN result stops on WHEN, ELSE or END.
		/// </summary>
		private CaseNode ParseCaseExpression(TokenReader reader)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.Case))
				throw new InvalidOperationException("Reader must be at the case token");
			if (!reader.NextIs(Tokenizer.TokenType.When))
				throw new SyntaxException("The CASE keyword must be followed by WHEN", reader.Current);

			Monads.Do(Delegate, x => x.OnBeforeParseCaseExpression(reader.Current));
			// Moves onto the WHEN that was checked above.
			reader.Read();
			var node = new CaseNode();
			while (!reader.IsAtEnd)
			{
				node.Cases.Add(ParseWhenClause(reader));
				if (reader.CurrentIs(Tokenizer.TokenType.Else))
				{
					node.DefaultCaseExpression = ParseElseClause(reader);
					break;
				}
				if (reader.CurrentIs(Tokenizer.TokenType.End))
					break;
			}
			Monads.Do(Delegate, x => x.OnAfterParseCaseExpression(reader.Current, node));
			return node;
		}

		/// <summary>
		/// The condition runs to THEN. The result runs to the next WHEN, ELSE or END, which
		/// ParseCaseExpression then inspects.
		/// </summary>
		private CaseNode.WhenClause ParseWhenClause(TokenReader reader)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.When))
				throw new InvalidOperationException("Reader must be at the when token");

			Monads.Do(Delegate, x => x.OnBeforeParseWhenClause(reader.Current));
			reader.Read();
			var conditionExpression = new ExpressionNode(ParseExpression(reader, t => t.Type == Tokenizer.TokenType.Then));
			Monads.Do(Delegate, x => x.OnAfterParseWhenClause(conditionExpression));
			Monads.Do(Delegate, x => x.OnBeforeParseThenClause(reader.Current));
			reader.Read();
			var resultExpression = new ExpressionNode(ParseExpression(reader,
				t => t.Type == Tokenizer.TokenType.When
					|| t.Type == Tokenizer.TokenType.End
					|| t.Type == Tokenizer.TokenType.Else));
			Monads.Do(Delegate, x => x.OnAfterParseThenClause(resultExpression));
			var clause = new CaseNode.WhenClause
				{
					ConditionExpression = conditionExpression,
					ResultExpression = resultExpression
				};
			return clause;
		}

		/// <summary>
		/// The default expression runs to END, so ELSE must be the last branch.
		/// </summary>
		private ExpressionNode ParseElseClause(TokenReader reader)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.Else))
				throw new InvalidOperationException("Reader must be at the else token");

			Monads.Do(Delegate, x => x.OnBeforeParseElseClause(reader.Current));
			reader.Read();
			var node = new ExpressionNode(ParseExpression(reader, t => t.Type == Tokenizer.TokenType.End));
			Monads.Do(Delegate, x => x.OnAfterParseElseClause(node));
			return node;
		}

		/// <summary>
		/// Parses the arguments of a call, each ending at a comma or the closing parenthesis, and
		/// leaves the reader on that parenthesis. "f()" gives no parameters.
		/// </summary>
		private void ParseFunctionCallParameterList(TokenReader reader, FunctionCallNode node)
		{
			Tokenizer.Token firstToken = reader.Current;
			if (firstToken == null || firstToken.Type != Tokenizer.TokenType.OpeningParanthesis)
				throw new InvalidOperationException("The reader has to be on an OpeningParanthesis token");

			Monads.Do(Delegate, x => x.OnBeforeParseFunctionParameterList(firstToken, node));
			reader.Read();
			while (!reader.CurrentIs(Tokenizer.TokenType.ClosingParanthesis) && !reader.IsAtEnd)
			{
				ParseFunctionCallParameter(reader, node);
				if (reader.CurrentIs(Tokenizer.TokenType.Comma))
					reader.Read();
			}
			Monads.Do(Delegate, x => x.OnAfterParseFunctionParameterList(node));
			// The end-of-text check comes after the callback, so the delegate still sees a partly
			// parsed list.
			if (reader.IsAtEnd)
				throw new SyntaxException("No matching closing paranthesis", firstToken);
		}

		/// <summary>
		/// The argument's postfix list goes into a fresh ExpressionNode, which is added to the
		/// call's parameters in order.
		/// </summary>
		private void ParseFunctionCallParameter(TokenReader reader, FunctionCallNode functionCallNode)
		{
			var node = new ExpressionNode();
			Monads.Do(Delegate, x => x.OnBeforeParseFunctionParameter(reader.Current, functionCallNode));
			var parameter = ParseExpression(reader,
				t => t.Type == Tokenizer.TokenType.Comma || t.Type == Tokenizer.TokenType.ClosingParanthesis);
			node.ChildNodes.AddRange(parameter);
			if (reader.IsAtEnd)
				throw new SyntaxException("Expected end of parameter");
			functionCallNode.ParameterNodes.Add(node);
			Monads.Do(Delegate, x => x.OnAfterParseFunctionParameter(reader.Current, node, functionCallNode));
		}

		/// <summary>
		/// Parses "[field, field: Type, ...]" for type declarations. Unlike record literals, it
		/// reads past the closing ], so callers continue on the token after it.
		/// </summary>
		private TypeDefinitionNode ParseTypeStructure(TokenReader reader)
		{
			var node = new TypeDefinitionNode();
			var fields = new List<TypeDefinitionNode.Field>();
			Tokenizer.Token openingToken = reader.Current;
			if (openingToken == null || openingToken.Type != Tokenizer.TokenType.OpeningBrace)
				throw new InvalidOperationException("The reader has to be on an OpeningBrace token");

			reader.Read();
			while (!reader.CurrentIs(Tokenizer.TokenType.ClosingBrace) && !reader.IsAtEnd)
			{
				fields.Add(ParseTypeField(reader, Tokenizer.TokenType.ClosingBrace, true));
				if (reader.CurrentIs(Tokenizer.TokenType.Comma))
					reader.Read();
			}
			if (!reader.CurrentIs(Tokenizer.TokenType.ClosingBrace))
				throw new SyntaxException("No matching closing brace", openingToken);
			reader.Read();
			node.Fields.AddRange(fields);
			return node;
		}

		/// <summary>
		/// Field forms: "name" (simple), "name: Type" (record), "name: *Type" (table), "name:
		/// simple" (simple), or "name: [ ... ]" (nested structure), each with an optional "=
		/// default". With includeLabel false, as for a function's return type, no name is read and
		/// the field is named "_".
		/// </summary>
		private TypeDefinitionNode.Field ParseTypeField(TokenReader reader, Tokenizer.TokenType endTokenType, bool includeLabel)
		{
			ExpressionNode defaultValueNode = null;
			string fieldName = null;
			WorkflowVariable.VariableType variableType = WorkflowVariable.VariableType.Simple;
			string referencedType = null;
			TypeDefinitionNode structure = null;
			if (!includeLabel)
				fieldName = "_";

			// A labelled typed field is recognized by a symbol followed by a colon. Without a
			// label, the type part is parsed directly.
			if (!includeLabel || (reader.CurrentIs(Tokenizer.TokenType.Symbol) && reader.NextIs(Tokenizer.TokenType.Colon)))
			{
				if (includeLabel)
				{
					fieldName = reader.ExtractCurrent();
					Monads.Do(Delegate, x => x.OnBeforeParseComplexTypeField(fieldName, reader.Current, reader.Next));
					// The two reads step over the name and the colon.
					reader.Read();
					reader.Read();
				}
				Tokenizer.Token referencedTypeToken = null;
				// A typed field defaults to Record. A leading * switches it to Table, and the type
				// name "simple" switches it to Simple.
				variableType = WorkflowVariable.VariableType.Record;
				if (reader.CurrentIs(Tokenizer.TokenType.Times))
				{
					variableType = WorkflowVariable.VariableType.Table;
					reader.Read();
				}
				if (reader.CurrentIs(Tokenizer.TokenType.Symbol))
				{
					referencedType = reader.ExtractCurrent();
					referencedTypeToken = reader.Current;
					if (referencedType == "simple")
						variableType = WorkflowVariable.VariableType.Simple;
					reader.Read();
				}
				else if (reader.CurrentIs(Tokenizer.TokenType.OpeningBrace))
				{
					structure = ParseTypeStructure(reader);
				}
				else
					throw new SyntaxException(string.Format("Expected a type name or a type structure for field '{0}'.", fieldName), reader.Current);
				Monads.Do(Delegate, x => x.OnAfterParseComplexTypeField(referencedType, referencedTypeToken));
			}
			else if (reader.CurrentIs(Tokenizer.TokenType.Symbol)
				&& (reader.NextIs(Tokenizer.TokenType.Comma) || reader.NextIs(endTokenType) || reader.NextIs(Tokenizer.TokenType.Equals)))
			{
				Tokenizer.Token token = reader.Current;
				fieldName = reader.ExtractCurrent();
				reader.Read();
				Monads.Do(Delegate, x => x.OnParseSimpleTypeField(fieldName, token));
			}
			else
				throw new SyntaxException("Expected a field label.", reader.Current);

			if (reader.CurrentIs(Tokenizer.TokenType.Equals))
			{
				Monads.Do(Delegate, x => x.OnBeforeParseFieldDefaultValue(reader.Current));
				reader.Read();
				// "rows: *Row = x" stores x as the default. The value ends at a comma or the
				// closing token type.
				var defaultValue = ParseExpression(reader,
					t => t.Type == Tokenizer.TokenType.Comma || t.Type == endTokenType);
				defaultValueNode = new ExpressionNode(defaultValue);
				Monads.Do(Delegate, x => x.OnAfterParseFieldDefaultValue(defaultValueNode));
			}
			if (reader.IsAtEnd)
				throw new SyntaxException("Expected field terminator");
			return new TypeDefinitionNode.Field(fieldName, variableType, referencedType, structure, defaultValueNode);
		}

		private RecordLiteralNode ParseRecordLiteral(TokenReader reader)
		{
			return ParseRecordLiteral(reader, null);
		}

		/// <summary>
		/// Parses "[a: 1, b]" and leaves the reader on the closing ]. A non-null typeExpression
		/// comes from a preceding operand, as in "Point[x: 1]", and is stored as the literal's
		/// explicit type.
		/// </summary>
		private RecordLiteralNode ParseRecordLiteral(TokenReader reader, OperandNode typeExpression)
		{
			var node = new RecordLiteralNode();
			var fields = new List<RecordLiteralNode.Field>();
			Tokenizer.Token firstBraceToken = reader.Current;
			if (firstBraceToken == null || firstBraceToken.Type != Tokenizer.TokenType.OpeningBrace)
				throw new InvalidOperationException("The reader has to be on an OpeningBrace token");

			if (typeExpression != null)
				Monads.Do(Delegate, x => x.OnBeforeParseTypedRecordLiteral(typeExpression, firstBraceToken, node));
			else
				Monads.Do(Delegate, x => x.OnBeforeParseRecordLiteral(reader.Current, node));
			reader.Read();
			while (!reader.CurrentIs(Tokenizer.TokenType.ClosingBrace) && !reader.IsAtEnd)
			{
				// The delegate also receives the names of the fields parsed before this one.
				fields.Add(ParseRecordField(reader, fields.Select(f => f.Name)));
				if (reader.CurrentIs(Tokenizer.TokenType.Comma))
					reader.Read();
			}
			if (reader.IsAtEnd)
				throw new SyntaxException("No matching closing brace", firstBraceToken);
			node.Fields.AddRange(fields);
			node.ExplicitTypeOrNull = typeExpression;
			Monads.Do(Delegate, x => x.OnAfterParseRecordLiteral(reader.Current, node));
			return node;
		}

		/// <summary>
		/// "name: expr" takes an explicit value. A bare "name" is shorthand for a field that reads
		/// the variable of the same name, so "[x]" means "[x: x]".
		/// </summary>
		private RecordLiteralNode.Field ParseRecordField(TokenReader reader, IEnumerable<string> alreadyParsedFields)
		{
			ExpressionNode node = null;
			string fieldName = null;
			if (reader.CurrentIs(Tokenizer.TokenType.Symbol) && reader.NextIs(Tokenizer.TokenType.Colon))
			{
				fieldName = reader.ExtractCurrent();
				Monads.Do(Delegate, x => x.OnBeforeParseExplicitlyNamedRecordField(fieldName, reader.Current, reader.Next));
				// The two reads step over the name and the colon.
				reader.Read();
				reader.Read();
				var valueExpression = ParseExpression(reader,
					t => t.Type == Tokenizer.TokenType.Comma || t.Type == Tokenizer.TokenType.ClosingBrace);
				node = new ExpressionNode(valueExpression);
			}
			else if (reader.CurrentIs(Tokenizer.TokenType.Symbol)
				&& (reader.NextIs(Tokenizer.TokenType.Comma) || reader.NextIs(Tokenizer.TokenType.ClosingBrace)))
			{
				Tokenizer.Token token = reader.Current;
				fieldName = reader.ExtractCurrent();
				// Moves onto the comma or ] that the check above required.
				reader.Read();
				SymbolNode variableNode = new SymbolNode(fieldName);
				node = new ExpressionNode(new SyntaxTreeNode[] { variableNode });
				Monads.Do(Delegate, x => x.OnBeforeParseImplicitlyNamedRecordField(token, variableNode));
			}
			else
				throw new SyntaxException("Expected field label", reader.Current);

			if (reader.IsAtEnd)
				throw new SyntaxException("Expected field terminator");
			Monads.Do(Delegate, x => x.OnAfterParseRecordField(reader.Current, node,
				EnumerableExtensions.And(alreadyParsedFields, fieldName)));
			return new RecordLiteralNode.Field(fieldName, node);
		}

		/// <summary>
		/// "()" yields an empty ExpressionNode; otherwise the content runs to the closing
		/// parenthesis. The reader ends on that parenthesis.
		/// </summary>
		private ParanthesizedExpressionNode ParseParanthesizedExpression(TokenReader reader)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.OpeningParanthesis))
				throw new InvalidOperationException("The reader has to be on an OpeningParanthesis token");

			Tokenizer.Token openingToken = reader.Current;
			Monads.Do(Delegate, x => x.OnBeforeParseParanthesizedExpression(reader.Current));
			var node = new ParanthesizedExpressionNode();
			reader.Read();
			if (reader.CurrentIs(Tokenizer.TokenType.ClosingParanthesis))
			{
				node.ExpressionNode = new ExpressionNode();
			}
			else
			{
				node.ExpressionNode = new ExpressionNode(ParseExpression(reader,
					t => t.Type == Tokenizer.TokenType.ClosingParanthesis));
				if (reader.IsAtEnd)
					throw new SyntaxException("No matching closing paranthesis", openingToken);
			}
			Monads.Do(Delegate, x => x.OnAfterParseParanthesizedExpression(reader.Current, node));
			return node;
		}

		/// <summary>
		/// "{ expr }" holds exactly one expression, not statements. The reader ends on the closing
		/// curly brace.
		/// </summary>
		private LambdaExpressionNode ParseLambdaExpression(TokenReader reader)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.OpeningCurlyBrace))
				throw new InvalidOperationException("The reader has to be on an OpeningCurlyBrace token");

			Monads.Do(Delegate, x => x.OnBeforeParseLambdaExpression(reader.Current));
			Tokenizer.Token openingToken = reader.Current;
			reader.Read();
			var node = new LambdaExpressionNode();
			node.ExpressionNode = new ExpressionNode(ParseExpression(reader,
				t => t.Type == Tokenizer.TokenType.ClosingCurlyBrace));
			if (reader.IsAtEnd)
				throw new SyntaxException("No matching end of lambda expression", openingToken);
			Monads.Do(Delegate, x => x.OnAfterParseLambdaExpression(reader.Current, node));
			return node;
		}

		/// <summary>
		/// Parses statements until end of text, or until the reader, after a statement, lands on a
		/// token matching the predicate. With a predicate, reaching end of text is an error, for
		/// example a DO block without DONE. Each statement is expected to leave the reader on its
		/// last token.
		/// </summary>
		private IEnumerable<StatementNode> ParseStatements(TokenReader reader, Predicate<Tokenizer.Token> until)
		{
			var statements = new List<StatementNode>();
			if (reader.IsAtEnd)
				return Enumerable.Empty<StatementNode>();

			while (true)
			{
				// Start offset of the statement, used to report the span of a statement that
				// fails.
				int start = reader.Current.Start;
				try
				{
					statements.Add(ParseStatement(reader));
				}
				catch (Exception ex)
				{
					// Recovery: skips to the next semicolon and records the failure as a
					// ParserErrorNode covering the start offset up to that semicolon. A statement
					// starting at offset 10 with its semicolon at 25 is reported as offset 10,
					// length 15. If no semicolon remains, the exception is rethrown.
					while (!reader.IsAtEnd && !reader.CurrentIs(Tokenizer.TokenType.Semicolon))
						reader.Read();
					if (reader.CurrentIs(Tokenizer.TokenType.Semicolon))
					{
						var errorNode = new ParserErrorNode { ParserError = ex };
						Monads.Do(Delegate, x => x.OnDodgedParserError(start, reader.Current.Start - start, errorNode));
						statements.Add(errorNode);
					}
					else
						throw;
				}
				if (!reader.Read())
				{
					if (until != null)
						throw new SyntaxException("Unexpected end of text");
					break;
				}
				if (until != null && reader.Current != null && until(reader.Current))
					break;
			}
			return statements;
		}

		private IEnumerable<StatementNode> ParseStatements(TokenReader reader)
		{
			return ParseStatements(reader, null);
		}

		/// <summary>
		/// Chooses the statement kind from the current token. The statement opener checks below
		/// rely on keywords not being suppressed, so suppression is lifted first, and lifted again
		/// at the end for the next statement.
		/// </summary>
		private StatementNode ParseStatement(TokenReader reader)
		{
			StatementNode node = null;
			Monads.Do(Delegate, x => x.OnBeforeParseStatement(reader.Current));
			reader.UnsuppressKeywords();
			if (reader.CurrentIs(Tokenizer.TokenType.Let))
			{
				node = ParseDeclarationStatement(reader);
			}
			else if (reader.CurrentIs(Tokenizer.TokenType.Set)
				|| (reader.CurrentIs(Tokenizer.TokenType.Symbol) && reader.NextIs(Tokenizer.TokenType.Equals)))
			{
				node = ParseAssignmentStatement(reader);
			}
			else if (reader.CurrentIs(Tokenizer.TokenType.Type))
			{
				node = ParseTypeDeclarationStatement(reader);
			}
			else if (reader.CurrentIs(Tokenizer.TokenType.Return))
			{
				node = ParseReturnStatement(reader);
			}
			else if (reader.CurrentIs(Tokenizer.TokenType.For))
			{
				node = ParseForLoop(reader);
			}
			else if (reader.CurrentIs(Tokenizer.TokenType.If))
			{
				node = ParseConditionalBlock(reader);
			}
			else if (reader.CurrentIs(Tokenizer.TokenType.Call))
			{
				node = ParseCallStatement(reader);
			}
			else if (reader.CurrentIs(Tokenizer.TokenType.Error))
			{
				node = ParseErrorStatement(reader);
			}
			else if (reader.CurrentIs(Tokenizer.TokenType.Continue))
			{
				node = new ContinueStatementNode();
				Monads.Do(Delegate, x => x.OnParseContinueStatement(reader.Current));
				reader.Read();
			}
			else if (reader.CurrentIs(Tokenizer.TokenType.Break))
			{
				node = new BreakStatementNode();
				Monads.Do(Delegate, x => x.OnParseBreakStatement(reader.Current));
				reader.Read();
			}
			else
			{
				// Any other statement must be a lone function call, such as "f(1);", which is
				// turned into a CallNode. "a + b;" is rejected.
				ExpressionStatementNode expressionStatement = ParseExpressionStatement(reader);
				if (expressionStatement.Expression.HasSingleChild<FunctionCallNode>())
					node = new CallNode { FunctionCall = expressionStatement.Expression.GetSingleChild<FunctionCallNode>() };
				else
					throw new SyntaxException("Only function calls can be used as statements.");
			}
			Monads.Do(Delegate, x => x.OnAfterParseStatement(reader.Current));
			reader.UnsuppressKeywords();
			return node;
		}

		/// <summary>
		/// Parses "TYPE name [&lt;T, ...&gt;] = [fields]". After ParseTypeStructure the reader is
		/// on the token following the closing ].
		/// </summary>
		private StatementNode ParseTypeDeclarationStatement(TokenReader reader)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.Type))
				throw new InvalidOperationException("Reader must be at the TYPE token.");

			Tokenizer.Token typeToken = reader.Current;
			reader.Read();
			reader.SuppressingKeywords(statementOpeners);
			if (!reader.CurrentIs(Tokenizer.TokenType.Symbol))
				throw new SyntaxException("Expected a type name.");
			string typeName = reader.ExtractCurrent();
			Monads.Do(Delegate, x => x.OnBeforeParseTypeDeclaration(typeToken, reader.Current, typeName));
			reader.Read();
			var genericArgumentNames = new List<string>();
			if (reader.CurrentIs(Tokenizer.TokenType.LessThan))
				genericArgumentNames.AddRange(ParseFunctionGenericArgumentList(reader));
			if (!reader.CurrentIs(Tokenizer.TokenType.Equals))
				throw new SyntaxException("Expected '='", reader.Current);
			reader.Read();
			TypeDefinitionNode structure = ParseTypeStructure(reader);
			var node = new TypeDeclarationStatementNode
				{
					TypeName = typeName,
					Structure = structure,
					GenericArgumentNames = genericArgumentNames
				};
			Monads.Do(Delegate, x => x.OnAfterParseTypeDeclaration(node, typeToken, reader.Current));
			return node;
		}

		/// <summary>
		/// Parses "LET name = expr" up to the semicolon, and leaves the reader on it.
		/// </summary>
		private StatementNode ParseDeclarationStatement(TokenReader reader)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.Let))
				throw new InvalidOperationException("Reader must be at the LET token.");

			Tokenizer.Token letToken = reader.Current;
			Monads.Do(Delegate, x => x.OnBeforeParseLetStatement(reader.Current));
			reader.Read();
			reader.SuppressingKeywords(statementOpeners);
			if (!reader.CurrentIs(Tokenizer.TokenType.Symbol))
				throw new SyntaxException("Expected a symbol", reader.Current);
			string name = reader.ExtractCurrent();
			reader.Read();
			if (!reader.CurrentIs(Tokenizer.TokenType.Equals))
				throw new SyntaxException("Expected '='", reader.Current);
			Monads.Do(Delegate, x => x.OnBeforeParseAssignment(reader.Previous, reader.Current, name, true));
			reader.Read();
			ExpressionNode expression = ParseExpressionUntil(reader, t => t.Type == Tokenizer.TokenType.Semicolon);
			var node = new DeclarationStatementNode { VariableName = name, Expression = expression };
			// A function assigned directly, as in "LET f = function x => x + 1;", takes the
			// variable's name.
			if (expression.HasSingleChild<FunctionDeclarationNode>())
				expression.GetSingleChild<FunctionDeclarationNode>().Name = name;
			Monads.Do(Delegate, x => x.OnAfterParseLetStatement(node, letToken, reader.Current));
			return node;
		}

		/// <summary>
		/// Parses "FUNCTION [&lt;T&gt;] args [: ReturnType] =&gt; body". args is a bare name or a
		/// parenthesized field list. The body is either an expression, as in "function x =&gt; x *
		/// 2", or a DO ... DONE or { ... } statement block.
		/// </summary>
		private FunctionDeclarationNode ParseFunctionDeclarationStatement(TokenReader reader, Predicate<Tokenizer.Token> until)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.Function))
				throw new InvalidOperationException("Reader must be at the FUNCTION token.");

			Monads.Do(Delegate, x => x.OnBeforeParseFunctionDeclaration(reader.Current));
			reader.Read();
			IEnumerable<string> genericArgumentNames = Enumerable.Empty<string>();
			if (reader.CurrentIs(Tokenizer.TokenType.LessThan))
				genericArgumentNames = ParseFunctionGenericArgumentList(reader).ToList();
			List<TypeDefinitionNode.Field> arguments = ParseFunctionArgumentList(reader).ToList();
			TypeDefinitionNode.Field returnType = null;
			if (reader.CurrentIs(Tokenizer.TokenType.Colon))
			{
				reader.Read();
				// The return type is a field without a label and ends at =>, so ": *Row" gives a
				// table field named "_".
				returnType = ParseTypeField(reader, Tokenizer.TokenType.Lambda, false);
			}
			if (!reader.CurrentIs(Tokenizer.TokenType.Lambda))
				throw new SyntaxException("Expected =>", reader.Current);
			Monads.Do(Delegate, x => x.OnBeforeParseFunctionDeclarationBody(reader.Current, arguments));
			reader.Read();

			if (reader.CurrentIs(Tokenizer.TokenType.Do) || reader.CurrentIs(Tokenizer.TokenType.OpeningCurlyBrace))
			{
				bool usesCurlySyntax = reader.CurrentIs(Tokenizer.TokenType.OpeningCurlyBrace);
				Monads.Do(Delegate, x => x.OnBeforeParseDoBlock(reader.Current));
				reader.Read();
				var node = new FunctionDeclarationNode
					{
						Arguments = arguments,
						ExplicitReturnTypeOrNull = returnType,
						GenericArgumentNames = genericArgumentNames.ToList(),
						Body = ParseStatements(reader,
							t => t.Type == Tokenizer.TokenType.Done
								|| (usesCurlySyntax && t.Type == Tokenizer.TokenType.ClosingCurlyBrace)).ToList()
					};
				if (reader.Current != null)
					Monads.Do(Delegate, x => x.OnAfterParseDoBlock(node.Body, reader.Current));
				Monads.Do(Delegate, x => x.OnAfterParseFunctionDeclarationBody(node));
				// After the closing DONE or brace, the reader steps onto the next token if it is
				// the caller's terminator. ParseExpression then stops on that semicolon instead of
				// reading past it.
				if (until != null && until(reader.Next))
					reader.Read();
				return node;
			}
			else
			{
				// An expression body runs to the caller's terminator and is stored as one return
				// statement.
				var node = new FunctionDeclarationNode
					{
						Arguments = arguments,
						ExplicitReturnTypeOrNull = returnType,
						GenericArgumentNames = genericArgumentNames.ToList(),
						Body = new List<StatementNode>
							{
								new ReturnStatementNode { ReturnValue = ParseExpressionUntil(reader, until) }
							}
					};
				Monads.Do(Delegate, x => x.OnAfterParseFunctionDeclarationBody(node));
				return node;
			}
		}

		/// <summary>
		/// A lazy iterator: nothing is read until a caller enumerates it, which ParseExpression
		/// does with ToList. Each type argument ends at a comma or &gt;, and the reader ends on the
		/// closing &gt;.
		/// </summary>
		private IEnumerable<OperandNode> ParseGenericTypeSpecialization(TokenReader reader)
		{
			Tokenizer.Token firstToken = reader.Current;
			TokenReaderExtensions.Expect(reader, Tokenizer.TokenType.LessThan);
			reader.Read();
			Monads.Do(Delegate, x => x.OnBeforeParseGenericTypeSpecialization(firstToken));
			while (!reader.CurrentIs(Tokenizer.TokenType.GreaterThan) && !reader.IsAtEnd)
			{
				yield return ParseGenericTypeSpecializationParameter(reader);
				if (reader.CurrentIs(Tokenizer.TokenType.Comma))
					reader.Read();
			}
			Monads.Do(Delegate, x => x.OnAfterParseGenericTypeSpecialization());
			if (reader.IsAtEnd)
				throw new SyntaxException("No matching closing bracket", firstToken);
		}

		private OperandNode ParseGenericTypeSpecializationParameter(TokenReader reader)
		{
			var node = new ExpressionNode();
			Monads.Do(Delegate, x => x.OnBeforeParseGenericTypeSpecializationParameter(reader.Current));
			// Each type argument is a full expression, ending at a comma or >.
			var parameter = ParseExpression(reader,
				t => t.Type == Tokenizer.TokenType.Comma || t.Type == Tokenizer.TokenType.GreaterThan);
			node.ChildNodes.AddRange(parameter);
			if (reader.IsAtEnd)
				throw new SyntaxException("Expected end of parameter");
			Monads.Do(Delegate, x => x.OnAfterParseGenericTypeSpecializationParameter(reader.Current));
			return node;
		}

		/// <summary>
		/// Also lazy; callers enumerate it straight away. "&lt;T, U&gt;" yields T and U, and the
		/// reader ends on the token after &gt;.
		/// </summary>
		private IEnumerable<string> ParseFunctionGenericArgumentList(TokenReader reader)
		{
			TokenReaderExtensions.Expect(reader, Tokenizer.TokenType.LessThan);
			reader.Read();
			while (reader.CurrentIs(Tokenizer.TokenType.Symbol))
			{
				yield return reader.ExtractCurrent();
				reader.Read();
				if (reader.CurrentIs(Tokenizer.TokenType.Comma))
					reader.Read();
			}
			TokenReaderExtensions.Expect(reader, Tokenizer.TokenType.GreaterThan);
			reader.Read();
		}

		/// <summary>
		/// A bare symbol gives one Simple argument with no type, as in "function x =&gt; ...". A
		/// parenthesized list uses the labelled field grammar and reads past the closing
		/// parenthesis, so "()" gives no arguments.
		/// </summary>
		private IEnumerable<TypeDefinitionNode.Field> ParseFunctionArgumentList(TokenReader reader)
		{
			if (reader.CurrentIs(Tokenizer.TokenType.Symbol))
			{
				Monads.Do(Delegate, x => x.OnParseFunctionParameterDeclaration(reader.Current));
				string argumentName = reader.ExtractCurrent();
				reader.Read();
				return Monads.Yield(new TypeDefinitionNode.Field(argumentName, WorkflowVariable.VariableType.Simple, null, null, null));
			}
			else if (reader.CurrentIs(Tokenizer.TokenType.OpeningParanthesis))
			{
				reader.Read();
				var arguments = new List<TypeDefinitionNode.Field>();
				while (!reader.CurrentIs(Tokenizer.TokenType.ClosingParanthesis) && !reader.IsAtEnd)
				{
					arguments.Add(ParseTypeField(reader, Tokenizer.TokenType.ClosingParanthesis, true));
					if (reader.CurrentIs(Tokenizer.TokenType.Comma))
						reader.Read();
				}
				if (!reader.CurrentIs(Tokenizer.TokenType.ClosingParanthesis))
					throw new SyntaxException("Expected ')'", reader.Current);
				reader.Read();
				return arguments;
			}
			else
				throw new SyntaxException("Unexpected token", reader.Current);
		}

		/// <summary>
		/// Only "FOR name IN ..." is supported. IN is a BinaryOperator token compared
		/// case-insensitively, so "in" and "In" also match.
		/// </summary>
		private StatementNode ParseForLoop(TokenReader reader)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.For))
				throw new InvalidOperationException("Reader must be at the FOR token.");

			Monads.Do(Delegate, x => x.OnBeforeParseForLoop(reader.Current));
			reader.Read();
			reader.SuppressingKeywords(statementOpeners);
			if (!reader.CurrentIs(Tokenizer.TokenType.Symbol))
				throw new SyntaxException("Expected a symbol", reader.Current);
			string iteratorName = reader.ExtractCurrent();
			reader.Read();
			if (reader.CurrentIs(Tokenizer.TokenType.BinaryOperator) && reader.ExtractCurrent().ToUpperInvariant() == "IN")
				return ParseForEachStatement(reader, iteratorName);
			throw new SyntaxException("Unexpected token", reader.Current);
		}

		/// <summary>
		/// The source runs to DO, a colon, or {. A colon takes exactly one statement, as in "FOR r
		/// IN rows: CALL f(r);". DO or { take a block ending at DONE, or also at } for the curly
		/// form.
		/// </summary>
		private ForEachStatementNode ParseForEachStatement(TokenReader reader, string iteratorName)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.BinaryOperator) || reader.ExtractCurrent().ToUpperInvariant() != "IN")
				throw new InvalidOperationException("Reader must be at the IN token.");

			Monads.Do(Delegate, x => x.OnParseForLoopHeader(reader.Previous, reader.Current));
			reader.Read();
			ExpressionNode setExpression = ParseExpressionUntil(reader,
				t => t.Type == Tokenizer.TokenType.Do
					|| t.Type == Tokenizer.TokenType.Colon
					|| t.Type == Tokenizer.TokenType.OpeningCurlyBrace);
			var node = new ForEachStatementNode { IteratorName = iteratorName, SetExpression = setExpression };
			Monads.Do(Delegate, x => x.OnAfterParseForLoopSource(reader.Current, node));
			bool singleStatement = reader.CurrentIs(Tokenizer.TokenType.Colon);
			bool usesCurlySyntax = reader.CurrentIs(Tokenizer.TokenType.OpeningCurlyBrace);
			if (reader.CurrentIs(Tokenizer.TokenType.Do) || usesCurlySyntax)
				Monads.Do(Delegate, x => x.OnBeforeParseDoBlock(reader.Current));
			// Steps over the DO, colon or brace that ended the source.
			reader.Read();
			if (singleStatement)
			{
				node.Body = new List<StatementNode> { ParseStatement(reader) };
			}
			else
			{
				node.Body = ParseStatements(reader,
					t => t.Type == Tokenizer.TokenType.Done
						|| (usesCurlySyntax && t.Type == Tokenizer.TokenType.ClosingCurlyBrace)).ToList();
			}
			// The closing callback fires only for blocks. After a single statement the reader
			// rests on that statement's semicolon.
			if (reader.CurrentIs(Tokenizer.TokenType.Done)
				|| (usesCurlySyntax && reader.CurrentIs(Tokenizer.TokenType.ClosingCurlyBrace)))
				Monads.Do(Delegate, x => x.OnAfterParseDoBlock(node.Body, reader.Current));
			Monads.Do(Delegate, x => x.OnAfterParseForLoop(node));
			return node;
		}

		/// <summary>
		/// The SET keyword is optional. For "x = 1" the delegate receives a null set token, and
		/// parsing starts at the symbol.
		/// </summary>
		private AssignmentStatementNode ParseAssignmentStatement(TokenReader reader)
		{
			Tokenizer.Token setToken = reader.CurrentIs(Tokenizer.TokenType.Set) ? reader.Current : null;
			Monads.Do(Delegate, x => x.OnBeforeParseSetStatement(setToken));
			if (setToken != null)
				reader.Read();
			reader.SuppressingKeywords(statementOpeners);
			if (!reader.CurrentIs(Tokenizer.TokenType.Symbol))
				throw new SyntaxException("Expected a symbol", reader.Current);
			string name = reader.ExtractCurrent();
			reader.Read();
			if (!reader.CurrentIs(Tokenizer.TokenType.Equals))
				throw new SyntaxException("Expected '='", reader.Current);
			Monads.Do(Delegate, x => x.OnBeforeParseAssignment(reader.Previous, reader.Current, name, false));
			reader.Read();
			ExpressionNode expression = ParseExpressionUntil(reader, t => t.Type == Tokenizer.TokenType.Semicolon);
			var node = new AssignmentStatementNode { VariableName = name, Expression = expression };
			// As with LET, a directly assigned function takes the variable's name.
			if (expression.HasSingleChild<FunctionDeclarationNode>())
				expression.GetSingleChild<FunctionDeclarationNode>().Name = name;
			Monads.Do(Delegate, x => x.OnAfterParseSetStatement(node, setToken, reader.Current));
			return node;
		}

		/// <summary>
		/// The expression runs to the semicolon. ParseStatement then accepts it only if it is a
		/// single function call.
		/// </summary>
		private ExpressionStatementNode ParseExpressionStatement(TokenReader reader)
		{
			reader.SuppressingKeywords(statementOpeners);
			ExpressionNode expression = ParseExpressionUntil(reader, t => t.Type == Tokenizer.TokenType.Semicolon);
			return new ExpressionStatementNode(expression);
		}

		/// <summary>
		/// "CALL f(x);" is accepted only when the expression is exactly one function call node.
		/// </summary>
		private CallNode ParseCallStatement(TokenReader reader)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.Call))
				throw new InvalidOperationException("Reader must be at the CALL token.");

			Monads.Do(Delegate, x => x.OnBeforeParseCallStatement(reader.Current));
			reader.Read();
			reader.SuppressingKeywords(statementOpeners);
			ExpressionNode expression = ParseExpressionUntil(reader, t => t.Type == Tokenizer.TokenType.Semicolon);
			if (!expression.HasSingleChild<FunctionCallNode>())
				throw new SyntaxException("The EXEC keyword can only be used with function calls.");
			var node = new CallNode { FunctionCall = expression.ChildNodes.First() as FunctionCallNode };
			Monads.Do(Delegate, x => x.OnAfterParseCallStatement(node));
			return node;
		}

		/// <summary>
		/// Parses "ERROR expr" up to the semicolon into an ErrorStatementNode.
		/// </summary>
		private ErrorStatementNode ParseErrorStatement(TokenReader reader)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.Error))
				throw new InvalidOperationException("Reader must be at the error token.");

			Monads.Do(Delegate, x => x.OnBeforeParseErrorStatement(reader.Current));
			reader.SuppressingKeywords(statementOpeners);
			reader.Read();
			ExpressionNode expression = ParseExpressionUntil(reader, t => t.Type == Tokenizer.TokenType.Semicolon);
			var node = new ErrorStatementNode { ErrorExpression = expression };
			Monads.Do(Delegate, x => x.OnAfterParseErrorStatement(node));
			return node;
		}

		/// <summary>
		/// Parses "RETURN expr" up to the semicolon, leaving the reader on it.
		/// </summary>
		private ReturnStatementNode ParseReturnStatement(TokenReader reader)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.Return))
				throw new InvalidOperationException("Reader must be at the RETURN token.");

			Monads.Do(Delegate, x => x.OnBeforeParseReturnStatement(reader.Current));
			reader.Read();
			reader.SuppressingKeywords(statementOpeners);
			var node = new ReturnStatementNode
				{
					ReturnValue = ParseExpressionUntil(reader, t => t.Type == Tokenizer.TokenType.Semicolon)
				};
			Monads.Do(Delegate, x => x.OnAfterParseReturnStatement(node));
			return node;
		}

		/// <summary>
		/// Parses IF with optional ELSEIF branches and ELSE. After each condition, a colon takes
		/// one statement, { takes statements up to }, and THEN takes statements until the reader
		/// lands on ELSE, ELSEIF or END.
		/// </summary>
		private ConditionalBlockNode ParseConditionalBlock(TokenReader reader)
		{
			if (!reader.CurrentIs(Tokenizer.TokenType.If))
				throw new InvalidOperationException("Reader must be at the IF token.");

			Monads.Do(Delegate, x => x.OnBeforeParseConditionalBlock(reader.Current));
			IEnumerable<StatementNode> statements = null;
			reader.Read();
			reader.SuppressingKeywords(statementOpeners);
			var node = new ConditionalBlockNode();
			ExpressionNode condition = ParseExpressionUntil(reader,
				t => t.Type == Tokenizer.TokenType.Then
					|| t.Type == Tokenizer.TokenType.Colon
					|| t.Type == Tokenizer.TokenType.OpeningCurlyBrace);
			Monads.Do(Delegate, x => x.OnAfterParseIfCondition(reader.Current));
			bool singleStatement = reader.CurrentIs(Tokenizer.TokenType.Colon);
			bool usesCurlySyntax = reader.CurrentIs(Tokenizer.TokenType.OpeningCurlyBrace);
			reader.Read();
			if (singleStatement)
			{
				statements = Monads.Yield(ParseStatement(reader));
			}
			else
			{
				statements = ParseStatements(reader,
					t => (usesCurlySyntax && t.Type == Tokenizer.TokenType.ClosingCurlyBrace)
						|| t.Type == Tokenizer.TokenType.Else
						|| t.Type == Tokenizer.TokenType.ElseIf
						|| t.Type == Tokenizer.TokenType.End);
			}
			node.If = new IfNode { Expression = condition, Then = statements.ToList() };
			// A colon body ends on its semicolon and a curly body on its }. The reader steps
			// forward only when ELSEIF or ELSE follows, so "IF a: CALL f(); ELSE: CALL g();" moves
			// from the first semicolon onto ELSE, while a lone IF leaves the reader for the
			// caller's statement loop.
			if (singleStatement && reader.CurrentIs(Tokenizer.TokenType.Semicolon)
				&& (reader.NextIs(Tokenizer.TokenType.ElseIf) || reader.NextIs(Tokenizer.TokenType.Else)))
				reader.Read();
			else if (usesCurlySyntax && reader.CurrentIs(Tokenizer.TokenType.ClosingCurlyBrace)
				&& (reader.NextIs(Tokenizer.TokenType.ElseIf) || reader.NextIs(Tokenizer.TokenType.Else)))
				reader.Read();

			// Each ELSEIF repeats the IF shape, with its own body form, and is appended in source
			// order.
			while (reader.CurrentIs(Tokenizer.TokenType.ElseIf))
			{
				usesCurlySyntax = false;
				Monads.Do(Delegate, x => x.OnBeforeParseElseIfClause(reader.Current));
				reader.Read();
				ExpressionNode elseIfCondition = ParseExpressionUntil(reader,
					t => t.Type == Tokenizer.TokenType.Then
						|| t.Type == Tokenizer.TokenType.Colon
						|| t.Type == Tokenizer.TokenType.OpeningCurlyBrace);
				Monads.Do(Delegate, x => x.OnAfterParseElseIfCondition(reader.Current));
				singleStatement = reader.CurrentIs(Tokenizer.TokenType.Colon);
				usesCurlySyntax = reader.CurrentIs(Tokenizer.TokenType.OpeningCurlyBrace);
				reader.Read();
				if (singleStatement)
				{
					statements = Monads.Yield(ParseStatement(reader));
				}
				else
				{
					statements = ParseStatements(reader,
						t => (usesCurlySyntax && t.Type == Tokenizer.TokenType.ClosingCurlyBrace)
							|| t.Type == Tokenizer.TokenType.Else
							|| t.Type == Tokenizer.TokenType.ElseIf
							|| t.Type == Tokenizer.TokenType.End);
				}
				node.ElseIf.Add(new ElseIfNode { Expression = elseIfCondition, Then = statements.ToList() });
				if (singleStatement && reader.CurrentIs(Tokenizer.TokenType.Semicolon)
					&& (reader.NextIs(Tokenizer.TokenType.ElseIf) || reader.NextIs(Tokenizer.TokenType.Else)))
					reader.Read();
				else if (usesCurlySyntax && reader.CurrentIs(Tokenizer.TokenType.ClosingCurlyBrace)
					&& (reader.NextIs(Tokenizer.TokenType.ElseIf) || reader.NextIs(Tokenizer.TokenType.Else)))
					reader.Read();
			}

			// ELSE takes a colon body, a { body ending at }, or a plain block ending at END. It is
			// always the last branch.
			if (reader.CurrentIs(Tokenizer.TokenType.Else))
			{
				usesCurlySyntax = false;
				Monads.Do(Delegate, x => x.OnParseElseClause(reader.Current));
				reader.Read();
				if (reader.CurrentIs(Tokenizer.TokenType.Colon))
				{
					singleStatement = true;
					reader.Read();
				}
				else if (reader.CurrentIs(Tokenizer.TokenType.OpeningCurlyBrace))
				{
					usesCurlySyntax = true;
					singleStatement = false;
					reader.Read();
				}
				else
					singleStatement = false;

				if (singleStatement)
				{
					statements = Monads.Yield(ParseStatement(reader));
				}
				else
				{
					statements = ParseStatements(reader,
						t => t.Type == Tokenizer.TokenType.End
							|| (usesCurlySyntax && t.Type == Tokenizer.TokenType.ClosingCurlyBrace));
				}
				node.Else = new ElseNode { Then = statements.ToList() };
			}
			Monads.Do(Delegate, x => x.OnAfterParseConditionalBlock(reader.Current, node));
			return node;
		}

		/// <summary>
		/// The ten keyword token types that ParseStatement dispatches on. The list is passed to
		/// SuppressingKeywords wherever a name or an expression follows.
		/// </summary>
		private static Tokenizer.TokenType[] statementOpeners = new [] { 
					Tokenizer.TokenType.Let, 
					Tokenizer.TokenType.Set, 
					Tokenizer.TokenType.Type, 
					Tokenizer.TokenType.Return,
					Tokenizer.TokenType.For,
					Tokenizer.TokenType.If,
					Tokenizer.TokenType.Call,
					Tokenizer.TokenType.Error,
					Tokenizer.TokenType.Continue,
					Tokenizer.TokenType.Break };

		/// <summary>
		/// Exposes the same array used by the parser.
		/// </summary>
		internal static IEnumerable<Tokenizer.TokenType> StatementOpenerKeywords
		{
			get { return statementOpeners; }
		}
	}
}
