/*
 * Turns a token stream into statement nodes for the workflow scripting language, one keyword-led
 * statement at a time. ParseStatements runs a loop that hands each statement to ParseStatement,
 * which dispatches on the current keyword to a dedicated parser. Block constructs (DO…DONE,
 * THEN…ELSE/ELSEIF/END) call ParseStatements again with a terminator predicate, so nesting is
 * handled by recursion. All parsers share one TokenReader; the statement parsers return with
 * Current on the last token they consumed, and the caller advances. A statement that throws is
 * recovered by skipping to its semicolon and recording a ParserErrorNode, but only when a
 * semicolon is found; otherwise the exception propagates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Common;
using ElbeRix.Workflow.Scripting.Compilation.Nodes;
using ElbeRix.Workflow.Scripting.Compilation.Nodes.Program;
using Token = ElbeRix.Workflow.Scripting.Compilation.Tokenizer.Token;
using TokenType = ElbeRix.Workflow.Scripting.Compilation.Tokenizer.TokenType;

namespace ElbeRix.Workflow.Scripting.Compilation
{
	partial class ExpressionParser
	{
		#region ParseStatements
		
			/// <summary>
			/// Returns with Current on the token that matched until, or at the end of the text when
			/// until is null; reaching the end with an until set is a syntax error.
			/// </summary>
			private IEnumerable<StatementNode> ParseStatements(TokenReader reader, Predicate<Token> until = null)
			{
				var statements = new List<StatementNode>();
				
				// Empty input yields no statements without calling the until predicate or raising
				// an end-of-text error, even when until is set.
				if (reader.IsAtEnd)
				{
					return Enumerable.Empty<StatementNode>();
				}

				do
				{
					// Track position info
					var start = reader.Current.Start;

					// Any exception from the statement parser is caught here, including
					// InvalidOperationException and the plain Exception thrown for a bad CALL, so
					// one bad statement does not abort the rest.
					try
					{
						statements.Add(ParseStatement(reader));
					}
					catch (System.Exception ex)
					{
						// Skip until ;
						while(!reader.IsAtEnd && !reader.CurrentIs(TokenType.Semicolon))
						{
							reader.Read();
						}

						// If no semicolon remains before the end, recovery is impossible and the
						// original exception is rethrown; otherwise Current stays on that
						// semicolon so the Read below continues after it.
						if (reader.CurrentIs(TokenType.Semicolon))
						{
							// Replace with error node
							var node = new ParserErrorNode
							{
								ParserError = ex
							};

							// The reported span runs from the statement's first token to the
							// semicolon that ends the skipped text.
							Monads.Do(Delegate, x => x.OnDodgedParserError(start, reader.Current.Start - start, node));

							statements.Add(node);
						}
						else throw;
					}
					
					// Each statement leaves Current on its own semicolon or last token, so this
					// Read moves to the next statement.
					if (!reader.Read())
					{
						if (until == null)
						{
							break;
						}
						throw new SyntaxException("Unexpected end of text");
					}
					// The terminator is tested only after a statement and a Read, so the first
					// token of a block is always parsed as a statement; the matching token is left
					// as Current for the caller.
					if (until != null && reader.Current != null && until(reader.Current))
					{
						break;
					}
				} while (true);
				
				return statements;
			}

			private StatementNode ParseStatement(TokenReader reader)
			{
				StatementNode node = null;

				// Every branch below either leaves Current on the statement's last token or
				// throws, and a throw skips the after-event.
				Monads.Do(Delegate, x => x.OnBeforeParseStatement(reader.Current));

				if (reader.CurrentIs(TokenType.Let))
				{
					node = ParseDeclarationStatement(reader);
				}
				else if (reader.CurrentIs(TokenType.Set))
				{
					node = ParseAssignmentStatement(reader);
				}
				else if (reader.CurrentIs(TokenType.Return))
				{
					node = ParseReturnStatement(reader);
				}
				else if (reader.CurrentIs(TokenType.For))
				{
					node = ParseForLoop(reader);
				}
				else if (reader.CurrentIs(TokenType.If))
				{
					node = ParseConditionalBlock(reader);
				}
				else if (reader.CurrentIs(TokenType.Call))
				{
					node = ParseCallStatement(reader);
				}
				else if (reader.CurrentIs(TokenType.Error))
				{
					node = ParseErrorStatement(reader);
				}
				else if (reader.CurrentIs(TokenType.Continue))
				{
					node = new ContinueStatementNode();

					Monads.Do(Delegate, x => x.OnParseContinueStatement(reader.Current));

					// Steps past the keyword so Current lands on the semicolon like the other
					// statements.
					reader.Read();
				}
				else if (reader.CurrentIs(TokenType.InLineComment))
				{
					throw new System.NotImplementedException();
				}
				else if (reader.CurrentIs(TokenType.Break))
				{
					node = new BreakStatementNode();

					Monads.Do(Delegate, x => x.OnParseBreakStatement(reader.Current));

					reader.Read();
				}
				else
				{
					// An unknown leading token, such as a bare expression without CALL, lands here
					// and becomes an error node through ParseStatements' recovery if a semicolon
					// follows.
					throw new SyntaxException("Unexpected token", reader.Current);
				}

				Monads.Do(Delegate, x => x.OnAfterParseStatement(reader.Current));

				return node;
			}

		#endregion

		#region ParseDeclarationStatement

			/// <summary>
			/// Parses LET name = expression; so "let x = 1 + 2;" gives VariableName x with the
			/// expression 1 + 2.
			/// </summary>
			private StatementNode ParseDeclarationStatement(TokenReader reader)
			{
				if (!reader.CurrentIs(TokenType.Let))
				{
					throw new System.InvalidOperationException("Reader must be at the LET token.");
				}

				Monads.Do(Delegate, x => x.OnBeforeParseLetStatement(reader.Current));

				reader.Read();

				if (!reader.CurrentIs(TokenType.Symbol))
				{
					throw new SyntaxException("Expected a symbol", reader.Current);
				}

				var variableName = reader.ExtractCurrent();

				reader.Read();

				// "=" arrives as a binary operator token, so its text is compared directly.
				if (!reader.CurrentIs(TokenType.BinaryOperator) || reader.ExtractCurrent() != "=")
				{
					throw new SyntaxException("Expected '='", reader.Current);
				}

				Monads.Do(Delegate, x => x.OnBeforeParseAssignment(reader.Previous, reader.Current));

				reader.Read();

				// Stops with Current on the semicolon, which the statement loop steps past.
				var assignment = ParseExpressionUntil(reader, t => t.Type == TokenType.Semicolon);

				var node = new DeclarationStatementNode
						   {
							   VariableName = variableName,
							   Expression = assignment,
						   };

				Monads.Do(Delegate, x => x.OnAfterParseLetStatement(node));

				return node;
			}

		#endregion

		#region ParseFunctionDeclarationStatement

		/// <summary>
		/// Parses FUNCTION args =&gt; body. A DO body becomes the statement list up to DONE; any
		/// other body is one expression wrapped in a return statement, so "function x =&gt; x * 2"
		/// has a one-statement body returning x * 2. The caller's until marks where such an
		/// expression body ends.
		/// </summary>
		private FunctionDeclarationNode ParseFunctionDeclarationStatement(TokenReader reader, Predicate<Token> until)
		{
			if (!reader.CurrentIs(TokenType.Function))
			{
				throw new System.InvalidOperationException("Reader must be at the FUNCTION token.");
			}

			Monads.Do(Delegate, x => x.OnBeforeParseFunctionDeclaration(reader.Current));

			reader.Read();

			// ToList forces the iterator now, so the argument tokens are consumed before the =>
			// check.
			var parameters = ParseFunctionArgumentList(reader).ToList();

			if (!reader.CurrentIs(TokenType.Lambda))
			{
				throw new SyntaxException("Expected =>", reader.Current);
			}

			Monads.Do(Delegate, x => x.OnBeforeParseFunctionDeclarationBody(reader.Current));

			reader.Read();

			// Body = Block or Expression

			if (reader.CurrentIs(TokenType.Do))
			{
				// A block

				Monads.Do(Delegate, x => x.OnBeforeParseDoBlock(reader.Current));

				reader.Read();

				var node = new FunctionDeclarationNode
				{
					ArgumentNames = parameters,
					Body =
						ParseStatements(reader, t => t.Type == TokenType.Done).ToList()
				};

				Monads.Do(Delegate, x => x.OnAfterParseDoBlock(node.Body, reader.Current));

				Monads.Do(Delegate, x => x.OnAfterParseFunctionDeclarationBody(node));

				// Skip "done" token
				if (until != null && until(reader.Next))
				{
					// ParseStatements left Current on DONE; the reader advances only when the
					// token after DONE satisfies the caller's until, so the caller then sees its
					// own terminator as Current, and otherwise Current stays on DONE.
					reader.Read();
				}

				return node;
			}
			else
			{
				// An expression
				var node = new FunctionDeclarationNode
						   {
							   ArgumentNames = parameters,
							   Body = new List<StatementNode>
							   {
								   new ReturnStatementNode
								   {
									   // Return the expression until specified point (eg. 'done' etc)
									   ReturnValue = ParseExpressionUntil(reader, until)
								   }
							   }
						   };

				Monads.Do(Delegate, x => x.OnAfterParseFunctionDeclarationBody(node));

				return node;
			}
		}

		/// <summary>
		/// This is an iterator, and the reader only moves when it is enumerated; the ToList at the
		/// call site is needed before the =&gt; check. Either a single bare name or a parenthesized
		/// list is accepted, with commas optional.
		/// </summary>
		private IEnumerable<string> ParseFunctionArgumentList(TokenReader reader)
		{
			// A bare name gives exactly one parameter, so "x => ..." yields x.
			if (reader.CurrentIs(TokenType.Symbol))
			{
				Monads.Do(Delegate, x => x.OnParseFunctionParameterDeclaration(reader.Current));

				yield return reader.ExtractCurrent();
				reader.Read();
			}
			else if (reader.CurrentIs(TokenType.OpeningParanthesis))
			{
				reader.Read();
				// Commas are optional and a trailing one is accepted, so "(a, b)", "(a b)" and
				// "(a, b,)" all yield a and b, while "()" yields no parameters.
				while (reader.CurrentIs(TokenType.Symbol))
				{
					Monads.Do(Delegate, x => x.OnParseFunctionParameterDeclaration(reader.Current));

					yield return reader.ExtractCurrent();
					reader.Read();

					if (reader.CurrentIs(TokenType.Comma))
					{
						reader.Read();
					}
				}

				// Any token inside the list that is neither a symbol nor a comma ends the loop and
				// fails here unless it is ')'.
				if (!reader.CurrentIs(TokenType.ClosingParanthesis))
				{
					throw new SyntaxException("Expected ')'", reader.Current);
				}

				reader.Read();
			}
			else
			{
				throw new SyntaxException("Unexpected token", reader.Current);
			}
		}

		#endregion

		#region ParseForLoop

		/// <summary>
		/// Only the FOR name IN source form exists; any other token after the loop variable is a
		/// syntax error.
		/// </summary>
		private StatementNode ParseForLoop(TokenReader reader)
		{
			if (!reader.CurrentIs(TokenType.For))
			{
				throw new System.InvalidOperationException("Reader must be at the FOR token.");
			}

			Monads.Do(Delegate, x => x.OnBeforeParseForLoop(reader.Current));

			reader.Read();

			if (!reader.CurrentIs(TokenType.Symbol))
			{
				throw new SyntaxException("Expected a symbol", reader.Current);
			}

			var iteratorName = reader.ExtractCurrent();

			reader.Read();

			// IN arrives as a binary operator token and is matched case-insensitively.
			if (reader.CurrentIs(TokenType.BinaryOperator) && reader.ExtractCurrent().ToUpperInvariant() == "IN")
			{
				return ParseForEachStatement(reader, iteratorName);
			}

			throw new SyntaxException("Unexpected token", reader.Current);
		}

		private ForEachStatementNode ParseForEachStatement(TokenReader reader, string iteratorName)
		{
			if (!reader.CurrentIs(TokenType.BinaryOperator) || reader.ExtractCurrent().ToUpperInvariant() != "IN")
			{
				throw new System.InvalidOperationException("Reader must be at the IN token.");
			}

			Monads.Do(Delegate, x => x.OnParseForLoopHeader(reader.Previous, reader.Current));

			reader.Read();

			// The source expression stops at DO or a colon, which decides the body form below.
			var setExpression = ParseExpressionUntil(reader, t => t.Type == TokenType.Do || t.Type == TokenType.Colon);

			var node = new ForEachStatementNode
					   {
						   IteratorName = iteratorName,
						   SetExpression = setExpression,
					   };

			Monads.Do(Delegate, x => x.OnAfterParseForLoopSource(reader.Current, node));

			// A colon allows a single statement as the body; DO opens a block ended by DONE.
			var singleStatementBody = reader.CurrentIs(TokenType.Colon);

			if (reader.CurrentIs(TokenType.Do))
			{
				Monads.Do(Delegate, x => x.OnBeforeParseDoBlock(reader.Current));
			}
			// This Read steps past the colon or DO, so the body parse starts on its first token.
			reader.Read();

			if (singleStatementBody)
			{
				// A colon body is one statement ending on its semicolon with no DONE expected,
				// e.g. "for i in items: call f(i);".
				node.Body = new List<StatementNode> { ParseStatement(reader) };
			}
			else
			{
				// A DO body stops with Current on DONE, which the enclosing statement loop then
				// reads past.
				node.Body = ParseStatements(reader, t => t.Type == TokenType.Done).ToList();
			}

			// Current is on DONE only for the block form, so the block-end event fires only there.
			if (reader.CurrentIs(TokenType.Done))
			{
				Monads.Do(Delegate, x => x.OnAfterParseDoBlock(node.Body, reader.Current));
			}

			Monads.Do(Delegate, x => x.OnAfterParseForLoop(node));

			return node;
		}

		#endregion

		#region ParseAssignmentStatement
		
		/// <summary>
		/// SET name = expression; mirrors LET token for token but builds an
		/// AssignmentStatementNode.
		/// </summary>
		private AssignmentStatementNode ParseAssignmentStatement(TokenReader reader)
		{
			if (!reader.CurrentIs(TokenType.Set))
			{
				throw new System.InvalidOperationException("Reader must be at the SET token.");
			}

			Monads.Do(Delegate, x => x.OnBeforeParseSetStatement(reader.Current));

			reader.Read();

			if (!reader.CurrentIs(TokenType.Symbol))
			{
				throw new SyntaxException("Expected a symbol", reader.Current);
			}

			var variableName = reader.ExtractCurrent();

			reader.Read();

			if (!reader.CurrentIs(TokenType.BinaryOperator) || reader.ExtractCurrent() != "=")
			{
				throw new SyntaxException("Expected '='", reader.Current);
			}

			Monads.Do(Delegate, x => x.OnBeforeParseAssignment(reader.Previous, reader.Current));

			reader.Read();

			var assignment = ParseExpressionUntil(reader, t => t.Type == TokenType.Semicolon);

			var node = new AssignmentStatementNode
			{
				VariableName = variableName,
				Expression = assignment,
			};

			Monads.Do(Delegate, x => x.OnAfterParseSetStatement(node));

			return node;
		}	
		
		#endregion

		#region ParseCallStatement

		private CallNode ParseCallStatement(TokenReader reader)
		{
			if (!reader.CurrentIs(TokenType.Call))
			{
				throw new System.InvalidOperationException("Reader must be at the CALL token.");
			}

			Monads.Do(Delegate, x => x.OnBeforeParseCallStatement(reader.Current));

			reader.Read();

			// The expression reaches the semicolon before the check below, so when the check fails
			// ParseStatements finds Current already on the semicolon and records an error node
			// without skipping any tokens.
			var expr = ParseExpressionUntil(reader, t => t.Type == TokenType.Semicolon);

			// Only a lone function call is accepted. The message names EXEC although the keyword
			// is CALL.
			if (!expr.HasSingleChild<FunctionCallNode>())
				throw new System.Exception("The EXEC keyword can only be used with function calls.");

			// The single child is known to be a FunctionCallNode here, so the cast yields it.
			var node = new CallNode
				       {
						FunctionCall = expr.ChildNodes.First() as FunctionCallNode
					   };

			Monads.Do(Delegate, x => x.OnAfterParseCallStatement(node));

			return node;
		}

		#endregion

		#region ParseErrorStatement

		/// <summary>
		/// ERROR expression; stores the expression, parsed up to the semicolon, as ErrorExpression.
		/// </summary>
		private ErrorStatementNode ParseErrorStatement(TokenReader reader)
		{
			if (!reader.CurrentIs(TokenType.Error))
			{
				throw new System.InvalidOperationException("Reader must be at the error token.");
			}

			Monads.Do(Delegate, x => x.OnBeforeParseErrorStatement(reader.Current));

			reader.Read();

			var expression = ParseExpressionUntil(reader, t => t.Type == TokenType.Semicolon);

			var node = new ErrorStatementNode
			{
				ErrorExpression = expression,
			};

			Monads.Do(Delegate, x => x.OnAfterParseErrorStatement(node));

			return node;
		}

		#endregion

		#region ParseReturnStatement
		
		/// <summary>
		/// RETURN expression; stores the expression, parsed up to the semicolon, as ReturnValue.
		/// </summary>
		private ReturnStatementNode ParseReturnStatement(TokenReader reader)
		{
			if (!reader.CurrentIs(TokenType.Return))
			{
				throw new System.InvalidOperationException("Reader must be at the RETURN token.");
			}

			Monads.Do(Delegate, x => x.OnBeforeParseReturnStatement(reader.Current));

			reader.Read();

			var node = new ReturnStatementNode
			{
				ReturnValue = ParseExpressionUntil(reader, t => t.Type == TokenType.Semicolon)
			};

			Monads.Do(Delegate, x => x.OnAfterParseReturnStatement(node));

			return node;
		}

		#endregion
		
		#region ParseConditionalBlock

		/// <summary>
		/// Parses IF cond (THEN block | : statement), then any number of ELSEIF clauses in the same
		/// two forms, then an optional ELSE. Example: "if a: call f(); else: call g();" gives an
		/// IfNode with one statement and an ElseNode with one.
		/// </summary>
		private ConditionalBlockNode ParseConditionalBlock(TokenReader reader)
		{
			if (!reader.CurrentIs(TokenType.If))
			{
				throw new System.InvalidOperationException("Reader must be at the IF token.");
			}

			Monads.Do(Delegate, x => x.OnBeforeParseConditionalBlock(reader.Current));

			// Reused for each branch's body in turn; each is copied with ToList into its node
			// before the next clause overwrites it.
			IEnumerable<StatementNode> statements = null;

			reader.Read();

			var node = new ConditionalBlockNode();

			var ifCondition = ParseExpressionUntil(reader,
				t =>
				t.Type == TokenType.Then ||
				t.Type == TokenType.Colon);
			
			Monads.Do(Delegate, x => x.OnAfterParseIfCondition(reader.Current));

			// A colon means exactly one statement follows; THEN opens a block that ends at ELSE,
			// ELSEIF or END.
			var singleStatementBody = reader.CurrentIs(TokenType.Colon);
			// Steps past THEN or the colon.
			reader.Read();

			if (singleStatementBody)
			{
				statements = new[] { ParseStatement(reader) };
			}
			else
			{
				// A THEN body returns with Current on ELSE, ELSEIF or END, so the ELSEIF loop and
				// ELSE check below see that keyword directly.
				statements = ParseStatements(reader,
					t =>
					t.Type == TokenType.Else ||
					t.Type == TokenType.ElseIf ||
					t.Type == TokenType.End);
			}

			node.If = new IfNode
					  {
						  Expression = ifCondition,
						  Then = statements.ToList()
					  };

			// A one-statement body ends on its semicolon, so when ELSE or ELSEIF follows, the
			// reader steps onto it for the checks below.
			if (singleStatementBody && reader.CurrentIs(TokenType.Semicolon) && (reader.NextIs(TokenType.ElseIf) || reader.NextIs(TokenType.Else)))
			{
				reader.Read();
			}

			// Each ELSEIF repeats the IF pattern and appends one ElseIfNode in source order.
			while (reader.CurrentIs(TokenType.ElseIf))
			{
				Monads.Do(Delegate, x => x.OnBeforeParseElseIfClause(reader.Current));

				reader.Read();

				var elseifCondition = ParseExpressionUntil(reader, 
					t => 
					t.Type == TokenType.Then || 
					t.Type == TokenType.Colon);


				Monads.Do(Delegate, x => x.OnAfterParseElseIfCondition(reader.Current));
			

				singleStatementBody = reader.CurrentIs(TokenType.Colon);
				reader.Read();

				if (singleStatementBody)
				{
					statements = new[] { ParseStatement(reader) };
				}
				else
				{
					statements = ParseStatements(reader, 
						t => 
						t.Type == TokenType.Else ||
						t.Type == TokenType.ElseIf || 
						t.Type == TokenType.End);
				}

				node.ElseIf.Add(new ElseIfNode
								{
									Expression = elseifCondition,
									Then = statements.ToList()
								});

				if (singleStatementBody && reader.CurrentIs(TokenType.Semicolon) && (reader.NextIs(TokenType.ElseIf) || reader.NextIs(TokenType.Else)))
				{
					reader.Read();
				}
			}
			
			// ELSE is optional; without it a THEN block ends here with Current on END, and a
			// one-statement form ends on its semicolon with no END.
			if (reader.CurrentIs(TokenType.Else))
			{
				Monads.Do(Delegate, x => x.OnParseElseClause(reader.Current));

				reader.Read();

				singleStatementBody = reader.CurrentIs(TokenType.Colon);

				// ELSE takes no THEN: a colon introduces one statement, otherwise the block starts
				// with the token right after ELSE.
				if (singleStatementBody)
				{
					reader.Read();
					statements = new[] { ParseStatement(reader) };
				}
				else
				{
					// The ELSE block returns with Current on END.
					statements = ParseStatements(reader, t => t.Type == TokenType.End);
				}

				node.Else = new ElseNode
							{
								Then = statements.ToList()
							};
			}

			// Current is left on END or on the last statement's semicolon, and the enclosing
			// statement loop reads past it.
			Monads.Do(Delegate, x => x.OnAfterParseConditionalBlock(reader.Current, node));

			return node;
		}

		#endregion
	}
}
