/*
 * Turns script text into a syntax tree for a single expression or a statement list. The public
 * entry points tokenize the text, wrap the tokens in a TokenReader and move it onto the first
 * token. ParseExpression then collects nodes in source order through ParseNextExpressionNode and
 * binds member access and calls to the operand just read. It hands the tail to tuple, WHERE,
 * EXCEPT or ORDER BY parsing, which take everything read so far as their source, and reorders
 * operators with ConvertToPostfix. Nested constructs recurse on the one shared reader, each with
 * an until predicate naming the token that ends it, and report each step to Delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Common;
using ElbeRix.Workflow.Scripting.Compilation.Nodes;
using Token = ElbeRix.Workflow.Scripting.Compilation.Tokenizer.Token;
using TokenType = ElbeRix.Workflow.Scripting.Compilation.Tokenizer.TokenType;

namespace ElbeRix.Workflow.Scripting.Compilation
{
	partial class ExpressionParser
	{
		/// <summary>
		/// Receives a callback before and after most constructs, with the current token and the
		/// node being built, so an observer can follow parsing as it happens.
		/// </summary>
		public IExpressionParserDelegate Delegate { get; set; }

		/// <summary>
		/// What ConvertToPostfix saw last, used to reject two operands in a row, a binary operator
		/// without a left operand, and a unary operator directly after an operand; None holds only
		/// before the first node.
		/// </summary>
		private enum ParserState
		{
			None,
			Operand,
			Operator,
			UnaryOperator
		}

		public CompiledExpression CompileExpression(string expression)
		{
			if (expression == null) throw new ArgumentNullException("expression");

			var tokenizer = new Tokenizer();
			var tokens = tokenizer.Tokenize(expression);
			// The reader keeps the source text next to the tokens; the internal overload makes the
			// first Read.
			var reader = new TokenReader(expression, tokens);
			return CompileExpression(reader);
		}

		public CompiledProgram CompileProgram(string program, bool tolerant)
		{
			var tokenizer = new Tokenizer();
			var tokens = tokenizer.Tokenize(program);
			var reader = new TokenReader(program, tokens);
			return CompileProgram(reader);
		}

		#region CompileProgram

		internal CompiledProgram CompileProgram(TokenReader reader)
		{
			if (reader == null) throw new ArgumentNullException("reader");

			// The first Read puts the reader on the first token, because every parse method
			// inspects Current rather than the token after it.
			reader.Read();
			var statements = ParseStatements(reader);

			return new CompiledProgram { Statements = statements.ToList() };
		}

		#endregion

		#region CompileExpression

		internal CompiledExpression CompileExpression(TokenReader reader)
		{
			if (reader == null) throw new ArgumentNullException("reader");

			reader.Read();
			// No until predicate is given, so only the end of text ends the expression; empty text
			// yields an expression with no child nodes instead of an error.
			var expressionNode = new ExpressionNode(ParseExpression(reader));
			return new CompiledExpression(expressionNode);
		}

		internal ExpressionNode ParseExpressionUntil(TokenReader reader, Predicate<Token> until)
		{
			if (reader == null) throw new ArgumentNullException("reader");
			if (until == null) throw new ArgumentNullException("until");

			// The reader must already be on the first token of the expression; parsing stops on
			// the first token matching until and leaves it as Current, and reaching the end of
			// text before that throws a SyntaxException.
			return new ExpressionNode(ParseExpression(reader, until));
		}

		#endregion

		#region Post-fix

		/// <summary>
		/// "The shunting yard algorithm"
		/// </summary>
		private IEnumerable<SyntaxTreeNode> ConvertToPostfix(IEnumerable<SyntaxTreeNode> nodes)
		{
			var postfix = new List<SyntaxTreeNode>();
			var stack = new Stack<OperatorNode>();

			var state = ParserState.None;

			// Input is in source order; output lists operands before the operators that apply to
			// them, e.g. a - b + c becomes a b - c + and, where * outranks -, a - b * c becomes a
			// b c * -.
			foreach (var node in nodes)
			{
				if (node is OperatorNode)
				{
					var opNode = node as OperatorNode;
					
					if (opNode.IsUnary)
					{
						if (state == ParserState.Operand)  throw new SyntaxException("Unexpected operator");
						
						// A unary operator has no left operand to wait for, so it goes straight on
						// the stack; consecutive unary operators are allowed since only the
						// Operand state is rejected.
						stack.Push(opNode);
						state = ParserState.UnaryOperator;
					}
					else
					{
						if (state != ParserState.Operand)  throw new SyntaxException("Unexpected operator");

						var precedence = opNode.Precedence;
						// Popping on equal precedence too makes operators of one level group left
						// to right, which gives the a b - c + ordering for a - b + c.
						while(stack.Count > 0 && stack.Peek().Precedence >= precedence)
						{
							postfix.Add(stack.Pop());
						}

						stack.Push(opNode);
						state = ParserState.Operator;
					}
				}
				else if (node is OperandNode)
				{
					// Two operands with no operator between them, as in a b, fail here.
					if (state == ParserState.Operand) throw new SyntaxException("Unexpected operand");

					postfix.Add(node);
					state = ParserState.Operand;
				}
			}

			while(stack.Count > 0) 
				postfix.Add(stack.Pop());

			// Ending without an operand rejects a trailing operator such as a + and also an empty
			// node list.
			if (state != ParserState.Operand)
				throw new SyntaxException("Expected an operand");

			return postfix;
		}

		#endregion
		
		#region ParseExpression

			/// <summary>
			/// Loops over the tokens adding one node per pass until ReadOnOrStop reports the end.
			/// With until set, the matching token is left as Current for the caller;
			/// allowEofBeforeUntil lets the text end before that token appears.
			/// </summary>
			private IEnumerable<SyntaxTreeNode> ParseExpression(TokenReader reader, Predicate<Token> until = null, bool allowEofBeforeUntil = false)
			{
				var nodes = new List<SyntaxTreeNode>();
				if (reader.IsAtEnd)
				{
					// An empty expression is accepted only where end of text is a valid
					// terminator; with a required until token it is an error.
					if (until == null || allowEofBeforeUntil)
					{
						return nodes;
					}

					throw new SyntaxException("Unexpected end of text");
				}

				while (true)
				{
					var last = nodes.LastOrDefault();
					// A dot or an opening parenthesis right after an operand binds to that operand
					// before any operator is considered, so a.b.c(1) is built by replacing the
					// last node three times: a, then a.b, then a.b.c, then the call.
					if (last is OperandNode && (reader.CurrentIs(TokenType.Dot) || reader.CurrentIs(TokenType.OpeningParanthesis)))
					{
						var lvalue = nodes.LastOrDefault() as OperandNode;

						if (reader.CurrentIs(TokenType.Dot))
						{
							Monads.Do(Delegate, x => x.OnBeforeParseDot(reader.Current, lvalue));

							// The token after the dot must be a symbol; the reader moves onto it
							// so the member name is Current.
							if (!reader.NextIs(TokenType.Symbol))
							{
								throw new SyntaxException("Expected member name", reader.Current);
							}

							reader.Read();

							var symbol = reader.ExtractCurrent();
							var node = new DotAccessorNode(symbol, lvalue);


							if (lvalue != null)
							{
								Monads.Do(Delegate, x => x.OnAfterParseDot(reader.Current, lvalue, node));
							}

							// The accessor takes the place of its target operand, keeping the node
							// list in operand/operator order for ConvertToPostfix.
							nodes.Remove(last);
							nodes.Add(node);
						}
						else
						{
							// ToList runs the lazy parameter iterator now, so the reader has
							// reached the closing parenthesis before ReadOnOrStop moves past it.
							var parameters = ParseFunctionCallParameterList(reader);
							var node = new FunctionCallNode
									   {
										   FunctionExpression = new ExpressionNode(lvalue),
										   ParameterNodes = parameters.ToList(),
									   };

							nodes.Remove(last);
							nodes.Add(node);
						}


						if (!ReadOnOrStop(reader, until, allowEofBeforeUntil))
						{
							break;
						}

						continue;
					}

					nodes.Add(ParseNextExpressionNode(reader, nodes, until));

					// A semicolon accepted by until ends the expression without reading past it.
					if (reader.CurrentIs(TokenType.Semicolon) && until != null && until(reader.Current))
					{
						break;
					}

					if (!ReadOnOrStop(reader, until, allowEofBeforeUntil))
					{
						break;
					}

					// Reached only when until did not already stop on AS; MAP parsing stops its
					// source on AS, so there the keyword is not treated as an alias.
					if (reader.CurrentIs(TokenType.As) && reader.NextIs(TokenType.Symbol))
					{
						if (nodes.Count == 0) throw new SyntaxException("Unexpected AS operator", reader.Current);

						// Ignorera aliasing
						reader.Read();
						reader.ExtractCurrent();
						if (!ReadOnOrStop(reader, until, allowEofBeforeUntil))
						{
							break;
						}
					}

					// A comma outside any construct that stops on commas starts a tuple whose
					// first member is everything parsed so far, so a + b, c has members a + b and
					// c; function parameters and record fields stop on commas first and never get
					// here.
					if (reader.CurrentIs(TokenType.Comma))
					{
						if (nodes.Count == 0) throw new SyntaxException("Unexpected comma", reader.Current);
						return new[] { ParseTuple(reader, ConvertToPostfix(nodes), until) };
					}

					// WHERE, EXCEPT and ORDER BY bind looser than any operator: the whole prefix
					// becomes their source and the rest of the expression up to until belongs to
					// them, returned as a single node.
					if (reader.CurrentIs(TokenType.Where))
					{
						if(nodes.Count == 0) throw new SyntaxException("Unexpected WHERE operator", reader.Current);

						return new[] { ParseWhereExpression(reader, ConvertToPostfix(nodes), until) };
					}

					if (reader.CurrentIs(TokenType.Except))
					{
						if(nodes.Count == 0) throw new SyntaxException("Unexpected EXCEPT operator", reader.Current);

						// EXCEPT followed by WHERE filters by a condition; EXCEPT alone takes a
						// record expression.
						if (reader.NextIs(TokenType.Where))
						{
							return new[] {ParseExceptWhereExpression(reader, ConvertToPostfix(nodes), until)};
						}

						return new[] { ParseExceptExpression(reader, ConvertToPostfix(nodes), until) };
					}

					if (reader.CurrentIs(TokenType.Order) && reader.NextIs(TokenType.By))
					{
						if(nodes.Count == 0) throw new SyntaxException("Unexpected ORDER BY", reader.Current);
						return new[] { ParseOrderByExpression(reader, ConvertToPostfix(nodes), until) };
					}
				}

				// Reached only when ReadOnOrStop or the semicolon check ended the loop.
				return ConvertToPostfix(nodes);
			}

			/// <summary>
			/// Moves past the token just parsed. False means the expression ends there: the text ended
			/// (allowed only without until or with allowEofBeforeUntil, else a SyntaxException) or the
			/// new Current matches until and is left for the caller.
			/// </summary>
			private static bool ReadOnOrStop(TokenReader reader, Predicate<Token> until, bool allowEofBeforeUntil)
			{
				if (!reader.Read())
				{
					if (until == null || allowEofBeforeUntil)
					{
						return false;
					}
					throw new SyntaxException("Unexpected end of text");
				}

				// Current is passed to until only when it is not null.
				return !(until != null && reader.Current != null && until(reader.Current));
			}
			

			/// <summary>
			/// Builds one node from Current. Constructs with a closing token (parentheses, lambda,
			/// record, table, CASE) return with the reader on that token, so the caller's next Read
			/// moves past the whole construct. Being at the end is a caller error, hence
			/// InvalidOperationException rather than SyntaxException.
			/// </summary>
			private SyntaxTreeNode ParseNextExpressionNode(TokenReader reader, IEnumerable<SyntaxTreeNode> previous, Predicate<Token> until = null)
			{
				if (reader.IsAtEnd)
				{
					throw new InvalidOperationException("Reader must not be at the end.");
				}

				if (reader.CurrentIs(TokenType.Symbol))
				{
					var node = new SymbolNode(reader.ExtractCurrent());

					Monads.Do(Delegate, x => x.OnParseVariable(reader.Current, node));

					return node;
				}

				if (reader.CurrentIs(TokenType.Function))
				{
					return ParseFunctionDeclarationStatement(reader, until);
				}

				if (reader.CurrentIs(TokenType.StringLiteral))
				{
					var current = reader.ExtractCurrent();
					// Drops the first and last characters, the literal's delimiters, so a
					// six-character token yields its four inner characters.
					var node = new StringLiteralNode(current.Substring(1, current.Length - 2));

					Monads.Do(Delegate, x => x.OnParseStringLiteral(reader.Current, node));

					return node;
				}

				if (reader.CurrentIs(TokenType.InLineComment))
				{
					throw new NotImplementedException();
				}

				if (reader.CurrentIs(TokenType.NumberLiteral))
				{
					var node = new NumericLiteralNode(reader.ExtractCurrent());

					Monads.Do(Delegate, x => x.OnParseNumericLiteral(reader.Current, node));

					return node;
				}

				if (reader.CurrentIs(TokenType.Minus))
				{
					// A minus is binary only after an operand: in a - b it subtracts, while in -b
					// or a * -b it becomes the unary minus.
					var last = previous.LastOrDefault();
					if (last != null && last is OperandNode)
					{
						var node = new OperatorNode(reader.ExtractCurrent());

						Monads.Do(Delegate, x => x.OnParseBinaryOperator(reader.Current, node));

						return node;
					}
					else
					{
						var node = new OperatorNode(OperatorNode.UnaryMinunsString);

						Monads.Do(Delegate, x => x.OnParseUnaryOperator(reader.Current, node));

						return node;
					}
				}

				if (reader.CurrentIs(TokenType.BinaryOperator))
				{
					var node = new OperatorNode(reader.ExtractCurrent());

					Monads.Do(Delegate, x => x.OnParseBinaryOperator(reader.Current, node));

					return node;
				}

				if (reader.CurrentIs(TokenType.UnaryOperator))
				{
					var node = new OperatorNode(reader.ExtractCurrent());

					Monads.Do(Delegate, x => x.OnParseUnaryOperator(reader.Current, node));

					return node;
				}

				if (reader.CurrentIs(TokenType.OpeningParanthesis))
				{
					return ParseParanthesizedExpression(reader);
				}

				if (reader.CurrentIs(TokenType.OpeningCurlyBrace))
				{
					return ParseLambdaExpression(reader);
				}

				if (reader.CurrentIs(TokenType.OpeningBrace))
				{
					return ParseRecordLiteral(reader);
				}

				if (reader.CurrentIs(TokenType.UnfinishedStringLiteral))
				{
					throw new SyntaxException("String literal not closed", reader.Current);
				}

				if (reader.CurrentIs(TokenType.Case))
				{
					return ParseCaseExpression(reader);
				}

				if (reader.CurrentIs(TokenType.Table))
				{
					return ParseTableExpression(reader);
				}

				if (reader.CurrentIs(TokenType.Map))
				{
					return ParseMapExpression(reader);
				}

				throw new SyntaxException("Unexpected token", reader.Current);
			}

			/// <summary>
			/// Parses a tuple from a sequence of nodes and a reader.
			/// </summary>
			/// <param name="reader">The token reader. Current must be at a comma.</param>
			/// <param name="alreadyParsed">The node sequence from which the tuple is referenced.</param>
			/// <returns>A tuple expression node.</returns>
			private TupleLiteralNode ParseTuple(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, Predicate<Token> until)
			{
				if (!reader.CurrentIs(TokenType.Comma))
				{
					throw new InvalidOperationException("Reader must be at the first comma of the tuple");
				}

				Monads.Do(Delegate, x => x.OnParseNextTupleField(reader.Current));

				reader.Read();

				var tuple = new TupleLiteralNode();
				// The prefix already converted to postfix becomes the first member; the reader is
				// now on the first token after the comma.
				tuple.Members.Add(new ExpressionNode(alreadyParsed));

				do
				{
					if (reader.IsAtEnd)
					{
						throw new SyntaxException("Unexpected end of tuple");
					}

					// Each later member stops at a comma or at whatever ends the enclosing
					// expression; with no outer until, the text may also end, so a, b, c parses
					// members b and c after a.
					var nodes = ParseExpression(reader, t => until != null && until(t) || t.Type == TokenType.Comma, allowEofBeforeUntil: until == null);

					tuple.Members.Add(new ExpressionNode(nodes));

					// Anything other than a comma here is the outer terminator or the end of text,
					// both of which end the tuple.
					if (!reader.CurrentIs(TokenType.Comma)) break;

					Monads.Do(Delegate, x => x.OnParseNextTupleField(reader.Current));

					reader.Read();
				} while (true);

				return tuple;
			}

			/// <summary>
			/// Parses a where expression node from a sequence of nodes and a reader.
			/// </summary>
			/// <param name="reader">The token reader. Current must be at a where token.</param>
			/// <param name="alreadyParsed">The node sequence from which the sequence is filtered.</param>
			/// <param name="until">A delegate to decide the end of the expression.</param>
			/// <returns>A where expression node.</returns>
			private WhereNode ParseWhereExpression(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, Predicate<Token> until)
			{
				if (!reader.CurrentIs(TokenType.Where))
				{
					throw new InvalidOperationException("Reader must be at the where token");
				}

				var where = new ExpressionNode(alreadyParsed);

				Monads.Do(Delegate, x => x.OnBeforeParseWhereExpression(reader.Current, where));

				reader.Read();

				// The filter uses the outer until, so it runs to the end of the enclosing
				// expression: in x WHERE a, b the filter is the tuple a, b.
				var node = new WhereNode
				{
					SourceExpressionNode = where,
					FilterExpressionNode = new ExpressionNode(ParseExpression(reader, until))
				};

				Monads.Do(Delegate, x => x.OnAfterParseWhereExpression(node));

				return node;
			}

			private OrderByNode ParseOrderByExpression(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, Predicate<Token> until)
			{
				if (!reader.CurrentIs(TokenType.Order) || !reader.NextIs(TokenType.By))
				{
					throw new InvalidOperationException("Reader must be at the ORDER and BY tokens");
				}

				// Moves past ORDER and BY onto the first sort expression.
				reader.Read();
				reader.Read();

				var expression = new ExpressionNode(alreadyParsed);
				var orderByNode = new OrderByNode
								  {
									  TableExpressionNode = expression
								  };

				do
				{
					// Each sort expression stops at a comma, a direction keyword or the outer
					// terminator, and may run to the end of text.
					var expressionParts = ParseExpression(reader, 
						t => 
						{
							if (until != null && until(t))
								return true;

							if (t.Type == TokenType.Comma)
								return true;

							if (t.Type == TokenType.Ascending || t.Type == TokenType.Descending)
								return true;

							return false; 
						},
						allowEofBeforeUntil: true
						);

					// Only an explicit DESC sets descending; a missing keyword means ascending.
					// For t ORDER BY a DESC, b the clauses are (a, descending) and (b, ascending).
					var descending = reader.CurrentIs(TokenType.Descending);
					
					orderByNode.OrderClauses.Add(new OrderByNode.OrderByClause
					{
						Expression = new ExpressionNode(expressionParts),
						Descending = descending
					});

					if (reader.CurrentIsAny(TokenType.Ascending, TokenType.Descending))
					{
						reader.Read();
					}

					if (reader.CurrentIs(TokenType.Comma))
					{
						reader.Read();
					}

					// The outer terminator is left as Current for the caller; otherwise the loop
					// continues until the text ends.
					if (until != null && until(reader.Current)) break;

				} while (!reader.IsAtEnd);

				return orderByNode;
			}

			/// <summary>
			/// Parses an except expression node from a sequence of nodes and a reader.
			/// </summary>
			/// <param name="reader">The token reader. Current must be at an except token.</param>
			/// <param name="alreadyParsed">The node sequence from which values are excepted.</param>
			/// <param name="until">A delegate to decide the end of the expression.</param>
			/// <returns>An expression node.</returns>
			private ExceptNode ParseExceptExpression(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, Predicate<Token> until)
			{
				if (!reader.CurrentIs(TokenType.Except))
				{
					throw new InvalidOperationException("Reader must be at the except token");
				}

				var expression = new ExpressionNode(alreadyParsed);

				Monads.Do(Delegate, x => x.OnBeforeParseExceptExpression(reader.Current, expression));

				reader.Read();

				// The right side is parsed with the outer until, so it extends to the end of the
				// enclosing expression.
				var node = new ExceptNode
						   {
							   SourceExpressionNode = expression,
							   RecordExpressionNode = new ExpressionNode(ParseExpression(reader, until))
						   };

				Monads.Do(Delegate, x => x.OnAfterParseExceptExpression(node));

				return node;
			}

			private ExceptWhereNode ParseExceptWhereExpression(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, Predicate<Token> until)
			{
				if (!reader.CurrentIs(TokenType.Except))
				{
					throw new InvalidOperationException("Reader must be at the except token");
				}

				if (!reader.NextIs(TokenType.Where))
				{
					throw new InvalidOperationException("Reader's next token must be the where token");
				}

				var expression = new ExpressionNode(alreadyParsed);
				// The EXCEPT token is kept so the delegate receives both keywords once the reader
				// has moved onto WHERE.
				var exceptToken = reader.Current;

				reader.Read();

				Monads.Do(Delegate, x => x.OnBeforeParseExceptWhereExpression(exceptToken, reader.Current, expression));

				// Moves past WHERE onto the first token of the filter.
				reader.Read();

				var node = new ExceptWhereNode
						   {
							   SourceExpressionNode = expression,
							   FilterExpressionNode = new ExpressionNode(ParseExpression(reader, until))
						   };

				Monads.Do(Delegate, x => x.OnAfterParseExceptWhereExpression(node));

				return node;
			}

			/// <summary>
			/// Parses TABLE(name, name, ...) into a list of field names and returns with the reader
			/// on the closing parenthesis; TABLE() gives no fields.
			/// </summary>
			private TableNode ParseTableExpression(TokenReader reader)
			{
				if (!reader.CurrentIs(TokenType.Table))
				{
					throw new InvalidOperationException("Reader must be at the table token");
				}

				if (!reader.NextIs(TokenType.OpeningParanthesis))
				{
					throw new SyntaxException("Expected (", reader.Current);
				}

				var tableToken = reader.Current;

				reader.Read();
				// Moves past TABLE and the opening parenthesis onto the first field name or the
				// closing parenthesis.
				reader.Read();

				var tableNode = new TableNode();

				while (true)
				{
					if (reader.CurrentIs(TokenType.Symbol))
					{
						tableNode.FieldNames.Add(reader.ExtractCurrent());
						reader.Read();
					}

					if (reader.IsAtEnd)
					{
						// The TABLE token marks the error, since no later token exists to point
						// at.
						throw new SyntaxException("Unexpected end of table declaration", tableToken);
					}

					// A comma continues the list; any other token must be the closing parenthesis,
					// checked after the loop.
					if (!reader.CurrentIs(TokenType.Comma))
					{
						break;
					}

					reader.Read();
				}

				if (!reader.CurrentIs(TokenType.ClosingParanthesis))
				{
					throw new SyntaxException("Unexpected token", reader.Current);
				}

				return tableNode;
			}

			private MapNode ParseMapExpression(TokenReader reader)
			{
				if (!reader.CurrentIs(TokenType.Map))
				{
					throw new InvalidOperationException("Reader must be at the map token");
				}

				Monads.Do(Delegate, x => x.OnBeforeParseMapExpression(reader.Current));

				reader.Read();

				// The source runs up to AS and must be followed by it; reaching the end of text
				// first throws from ParseExpression.
				var tableExpr = new ExpressionNode(ParseExpression(reader, t => t.Type == TokenType.As));

				Monads.Do(Delegate, x => x.OnParseMapAsExpression(tableExpr, reader.Current));

				// Moves from AS onto the record literal that describes each mapped row.
				reader.Read();

				var mapNode = new MapNode();
				mapNode.SourceExpressionNode = tableExpr;

				if (!reader.CurrentIs(TokenType.OpeningBrace))
				{
					throw new SyntaxException("Expected '['");
				}

				mapNode.MappingExpression = ParseRecordLiteral(reader);

				Monads.Do(Delegate, x => x.OnAfterParseMapExpression(mapNode));

				return mapNode;
			}

			/// <summary>
			/// Parses CASE WHEN c THEN r ... [ELSE d] END and returns with the reader on END; any
			/// number of WHEN clauses may come before the optional ELSE.
			/// </summary>
			private CaseNode ParseCaseExpression(TokenReader reader)
			{
				if (!reader.CurrentIs(TokenType.Case))
				{
					throw new InvalidOperationException("Reader must be at the case token");
				}

				if (!reader.NextIs(TokenType.When))
				{
					throw new SyntaxException("The CASE keyword must be followed by WHEN", reader.Current);
				}

				Monads.Do(Delegate, x => x.OnBeforeParseCaseExpression(reader.Current));

				reader.Read();

				var caseNode = new CaseNode();

				// After each clause Current is WHEN, ELSE or END, the tokens that stop a THEN
				// result; WHEN starts another pass, the other two end the loop.
				while (!reader.IsAtEnd)
				{
					caseNode.Cases.Add(ParseWhenClause(reader));

					if (reader.CurrentIs(TokenType.Else))
					{
						caseNode.DefaultCaseExpression = ParseElseClause(reader);
						break;
					}
					else if (reader.CurrentIs(TokenType.End)) break;
				}

				Monads.Do(Delegate, x => x.OnAfterParseCaseExpression(reader.Current, caseNode));

				return caseNode;
			}

			private CaseNode.WhenClause ParseWhenClause(TokenReader reader)
			{
				if (!reader.CurrentIs(TokenType.When))
				{
					throw new InvalidOperationException("Reader must be at the when token");
				}

				Monads.Do(Delegate, x => x.OnBeforeParseWhenClause(reader.Current));

				reader.Read();

				// The condition runs up to THEN, which is then skipped.
				var conditionExpression = new ExpressionNode(ParseExpression(reader, t => t.Type == TokenType.Then));

				Monads.Do(Delegate, x => x.OnAfterParseWhenClause(conditionExpression));

				Monads.Do(Delegate, x => x.OnBeforeParseThenClause(reader.Current));

				reader.Read();

				// The result stops before the next WHEN, the ELSE or the END, leaving that keyword
				// for ParseCaseExpression to decide on.
				var resultExpression = new ExpressionNode(ParseExpression(reader, 
					t => 
					t.Type == TokenType.When || 
					t.Type == TokenType.End || 
					t.Type == TokenType.Else
				));

				Monads.Do(Delegate, x => x.OnAfterParseThenClause(resultExpression));

				return new CaseNode.WhenClause
				{
					ConditionExpression = conditionExpression,
					ResultExpression = resultExpression
				};
			}

			private ExpressionNode ParseElseClause(TokenReader reader)
			{
				if (!reader.CurrentIs(TokenType.Else))
				{
					throw new InvalidOperationException("Reader must be at the else token");
				}
				
				Monads.Do(Delegate, x => x.OnBeforeParseElseClause(reader.Current));

				reader.Read();

				// The default result runs to END, which stays as Current so the CASE expression
				// ends on it.
				var node = new ExpressionNode(ParseExpression(reader, t => t.Type == TokenType.End));

				Monads.Do(Delegate, x => x.OnAfterParseElseClause(node));

				return node;
			}

			/// <summary>
			/// Reads a function name symbol followed by its parenthesized argument list into a
			/// FunctionNode, returning with the reader on the closing parenthesis.
			/// </summary>
			private FunctionNode ParseFunctionCall(TokenReader reader)
			{
				if (!reader.CurrentIs(TokenType.Symbol))
				{
					throw new InvalidOperationException("Reader must be at the function name symbol");
				}
				var firstToken = reader.Current;

				var node = new FunctionNode(reader.ExtractCurrent());

				// The reader must now be on the opening parenthesis, which
				// ParseFunctionCallParameterList checks when its results are enumerated.
				reader.Read();

				Monads.Do(Delegate, x => x.OnBeforeParseFunction(firstToken, reader.Current, node));

				foreach (var parameter in ParseFunctionCallParameterList(reader))
				{
					node.ParameterNodes.Add(parameter);
				}

				Monads.Do(Delegate, x => x.OnAfterParseFunction(reader.Current, node));

				return node;
			}

			/// <summary>
			/// This is an iterator: none of its code runs, the token check included, until the
			/// result is enumerated, so callers must consume it fully before using the reader
			/// again. It ends with the reader on the closing parenthesis; f() yields no parameters.
			/// </summary>
			private IEnumerable<ExpressionNode> ParseFunctionCallParameterList(TokenReader reader)
			{
				var firstToken = reader.Current;

				if (firstToken == null || firstToken.Type != TokenType.OpeningParanthesis)
				{
					throw new InvalidOperationException("The reader has to be on an OpeningParanthesis token");
				}

				reader.Read();

				while (!reader.CurrentIs(TokenType.ClosingParanthesis) && !reader.IsAtEnd)
				{
					yield return ParseFunctionCallParameter(reader);

					// A comma separates parameters; parsing of each parameter already stopped on
					// it or on the closing parenthesis.
					if (reader.CurrentIs(TokenType.Comma))
					{
						reader.Read();
					}
				}

				if (reader.IsAtEnd)
				{
					throw new SyntaxException("No matching closing paranthesis", firstToken);
				}
			}

			private ExpressionNode ParseFunctionCallParameter(TokenReader reader)
			{
				var node = new ExpressionNode();

				Monads.Do(Delegate, x => x.OnBeforeParseFunctionParameter(reader.Current));

				// Stopping on a comma keeps f(a, b) as two parameters rather than one tuple.
				var members = ParseExpression(reader, t => t.Type == TokenType.Comma || t.Type == TokenType.ClosingParanthesis);

				node.ChildNodes.AddRange(members);

				if (reader.IsAtEnd)
				{
					throw new SyntaxException("Expected end of parameter");
				}

				Monads.Do(Delegate, x => x.OnAfterParseFunctionParameter(reader.Current, node));

				return node;
			}

		#endregion

		#region ParseRecordLiteral

			/// <summary>
			/// Parses a bracketed list of fields and returns with the reader on the closing brace;
			/// fields may be separated by commas.
			/// </summary>
			private RecordLiteralNode ParseRecordLiteral(TokenReader reader)
			{
				var node = new RecordLiteralNode();
				
				var fields = new List<RecordLiteralNode.Field>();
				
				var firstToken = reader.Current;

				if (firstToken == null || firstToken.Type != TokenType.OpeningBrace)
				{
					throw new InvalidOperationException("The reader has to be on an OpeningBrace token");
				}

				Monads.Do(Delegate, x => x.OnBeforeParseRecordLiteral(reader.Current, node));

				reader.Read();

				while (!reader.CurrentIs(TokenType.ClosingBrace) && !reader.IsAtEnd)
				{
					fields.Add(ParseRecordField(reader));

					if (reader.CurrentIs(TokenType.Comma))
					{
						reader.Read();
					}
				}

				if (reader.IsAtEnd)
				{
					throw new SyntaxException("No matching closing brace", firstToken);
				}

				// Fields are added only after the closing brace is found, so the node has no
				// fields during the before-hook and none are attached if the literal fails.
				node.Fields.AddRange(fields);

				Monads.Do(Delegate, x => x.OnAfterParseRecordLiteral(reader.Current, node));

				return node;
			}

			private RecordLiteralNode.Field ParseRecordField(TokenReader reader)
			{
				ExpressionNode valueExpressionNode = null;
				string alias = null;

				// Two forms are accepted: name: expression, and a bare name before a comma or
				// closing brace, which is shorthand for name: name. Anything else, such as an
				// unnamed 1 + 2, is rejected.
				if (reader.CurrentIs(TokenType.Symbol) && reader.NextIs(TokenType.Colon))
				{
					Monads.Do(Delegate, x => x.OnBeforeParseExplicitlyNamedRecordField(reader.Current, reader.Next));

					alias = reader.ExtractCurrent();

					// Moves past the name and the colon onto the value.
					reader.Read();
					reader.Read();

					// The value stops at the comma or closing brace, so commas inside a field
					// never form a tuple.
					var members = ParseExpression(reader,
						t => t.Type == TokenType.Comma || t.Type == TokenType.ClosingBrace);

					valueExpressionNode = new ExpressionNode(members);
				}
				else if (reader.CurrentIs(TokenType.Symbol) &&
						(reader.NextIs(TokenType.Comma) || reader.NextIs(TokenType.ClosingBrace)))
				{
					var startToken = reader.Current;

					alias = reader.ExtractCurrent();

					// Moves onto the comma or closing brace already checked by NextIs.
					reader.Read();

					var variableNode = new SymbolNode(alias);

					valueExpressionNode = new ExpressionNode(new[]
					{
						variableNode
					});

					Monads.Do(Delegate, x => x.OnBeforeParseImplicitlyNamedRecordField(startToken, variableNode));
				}
				else
				{
					throw new SyntaxException("Expected field label", reader.Current);
				}

				if (reader.IsAtEnd)
				{
					throw new SyntaxException("Expected field terminator");
				}

				Monads.Do(Delegate, x => x.OnAfterParseRecordField(reader.Current, valueExpressionNode));

				return new RecordLiteralNode.Field(alias, valueExpressionNode);
			}

		#endregion

		#region ParseParanthesizedExpression

			private ParanthesizedExpressionNode ParseParanthesizedExpression(TokenReader reader)
			{
				if (reader.Current == null || reader.Current.Type != TokenType.OpeningParanthesis)
				{
					throw new InvalidOperationException("The reader has to be on an OpeningParanthesis token");
				}

				var firstToken = reader.Current;

				Monads.Do(Delegate, x => x.OnBeforeParseParanthesizedExpression(reader.Current));

				var node = new ParanthesizedExpressionNode();

				reader.Read();
				// Empty parentheses give an empty expression, which the call branch of
				// ParseExpression depends on for nothing; here it simply yields () as a valid
				// node.
				if (reader.CurrentIs(TokenType.ClosingParanthesis))
				{
					node.ExpressionNode = new ExpressionNode();
				}
				else
				{
					// Only the closing parenthesis ends the inner expression, so (a, b) holds a
					// tuple; the reader is left on that parenthesis.
					node.ExpressionNode = new ExpressionNode(
						ParseExpression(reader,
										t => t.Type == TokenType.ClosingParanthesis));

					if (reader.IsAtEnd)
					{
						throw new SyntaxException("No matching closing paranthesis", firstToken);
					}
				}

				Monads.Do(Delegate, x => x.OnAfterParseParanthesizedExpression(reader.Current, node));

				return node;
			}

		#endregion

		#region ParseLambdaExpression

			private LambdaExpressionNode ParseLambdaExpression(TokenReader reader)
			{
				if (!reader.CurrentIs(TokenType.OpeningCurlyBrace))
				{
					throw new InvalidOperationException("The reader has to be on an OpeningCurlyBrace token");
				}

				Monads.Do(Delegate, x => x.OnBeforeParseLambdaExpression(reader.Current));

				var startToken = reader.Current;

				reader.Read();

				var node = new LambdaExpressionNode();

				// Unlike parentheses, an empty body {} fails, because the closing curly brace
				// reaches ParseNextExpressionNode as an unexpected token.
				node.ExpressionNode = new ExpressionNode(ParseExpression(reader, t => t.Type == TokenType.ClosingCurlyBrace));

				if (reader.IsAtEnd)
				{
					throw new SyntaxException("No matching end of lambda expression", startToken);
				}

				// The reader is on the closing curly brace, which the enclosing expression reads
				// past next.
				Monads.Do(Delegate, x => x.OnAfterParseLambdaExpression(reader.Current, node));
				
				return node;
			}

		#endregion
	}
}
