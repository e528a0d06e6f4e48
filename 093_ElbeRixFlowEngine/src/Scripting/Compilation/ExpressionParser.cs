using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using static ElbeRix.Flow.Engine.Scripting.Tokenizer;
using static ElbeRix.Framework.Util.Monads;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    /// <summary>
    /// Represents a Flow Script expression parser which turns a string sequence of characters which
    /// represent a Flow Script expression into an executable expression.
    /// </summary>
    public class ExpressionParser
    {
        /// <summary>
        /// Optional observer; every call to it goes through ?. so parsing behaves the same when it
        /// is null. It receives the tokens and partially built nodes before and after each
        /// construct, and through OnDodgedParserError the span of each statement that failed and
        /// was skipped.
        /// </summary>
        public IExpressionParserDelegate Delegate { get; set; }

        /// <summary>
        /// Creates an expression parser that uses a specific <see cref="FlowScriptContext"/>.
        /// </summary>
        public ExpressionParser(FlowScriptContext context)
        {
            // The context is read only for its Version, which CompileExpression and CompileProgram
            // pass to the Tokenizer they build; the static helpers below construct their own
            // tokenizers and do not use this field.
            this.context = context;
        }

        /// <summary>
        /// Creates an expression parser that uses the default <see cref="FlowScriptContext"/>.
        /// </summary>
        public ExpressionParser()
            : this(FlowScriptContext.None)
        {
        }

        private readonly FlowScriptContext context;

        /// <summary>
        /// Gets a compiled form of the specified expression.
        /// 
        /// <para>
        /// Use <see cref="CompiledExpression.Evaluate(IScope)"/> to evaluate the compiled expression in a specific context
        /// and obtain the result of the expression.
        /// </para>
        /// </summary>
        /// <param name="expression">
        /// The expression that will be parsed and that this method returns a compiled form of.
        /// </param>
        public CompiledExpression CompileExpression(string expression)
        {
            // A null expression is rejected before any tokenizing takes place.
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }

            var tokenizer = new Tokenizer(context.Version);
            var tokens = tokenizer.Tokenize(expression, true);
            var reader = new TokenReader(expression, tokens);
            // Statement openers such as LET, RETURN or IF are suppressed before the first Read
            // because a bare expression holds no statements; the internal overload then reads the
            // first token and parses to the end of the text with no terminator.
            return CompileExpression(reader.SuppressingKeywords(ExpressionParser.statementOpeners));
        }

        /// <summary>
        /// Gets a compiled form of the specified program.
        /// 
        /// <para>
        /// Use <see cref="CompiledProgram.Run(Data.DataRow, IServiceProvider, LogExecutionCallback, LogProgressCallback, CancellationToken)"/>
        /// or <see cref="CompiledProgram.BeginRun(Data.DataRow, IServiceProvider, LogExecutionCallback, LogProgressCallback)"/> to execute
        /// the program and obtain the result.
        /// </para>
        /// </summary>
        /// <param name="program">
        /// The flow script program that will be parsed and that this method returns a compiled form of.
        /// </param>
        public CompiledProgram CompileProgram(string program, bool tolerant)
        {
            // No keywords are suppressed here, unlike CompileExpression: ParseStatement
            // unsuppresses them at the start of every statement so LET, IF and the others are
            // recognized as openers, and most statement parsers suppress them again once past
            // their own keyword.
            var tokenizer = new Tokenizer(context.Version);
            var tokens = tokenizer.Tokenize(program, true);
            var reader = new TokenReader(program, tokens);
            return CompileProgram(reader);
        }

        /// <summary>
        /// Takes a reader positioned before its first token; the initial Read moves onto that
        /// token, which is where ParseStatements and every statement parser expect to start.
        /// </summary>
        internal CompiledProgram CompileProgram(TokenReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            reader.Read();
            // ParseStatements with no terminator runs to the end of the text, so the program is a
            // flat list of top-level statements, which may include ParserErrorNode entries for
            // statements that failed but ended in a semicolon.
            return new CompiledProgram {
                Statements = ParseStatements(reader).ToList(),
            };
        }

        /// <summary>
        /// Counterpart for expressions: after the first Read the whole remaining token stream is
        /// one expression, returned as its postfix node sequence wrapped in an ExpressionNode and
        /// then a CompiledExpression.
        /// </summary>
        internal CompiledExpression CompileExpression(TokenReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            reader.Read();
            return new CompiledExpression(
                new ExpressionNode(ParseExpression(reader))
            );
        }

        /// <summary>
        /// Parses a type record: a bracketed, comma-separated list of named fields, e.g. "[a, b]".
        /// </summary>
        /// <param name="typeContents">
        /// The literal string which contains the type contents.
        /// </param>
        /// <returns>
        /// The <see cref="IComplexContents"/> representing the sequence of fields.
        /// </returns>
        public static IComplexContents ParseTypeContents(string typeContents, FlowScriptContext context)
        {
            // Wraps the contents in a type declaration statement to make full parsing possible.
            typeContents = $"type t = {typeContents};";

            // A fresh parser with no Delegate and the default context does the parsing; only the
            // tokenizer uses the given context's Version.
            var parser = new ExpressionParser();
            var reader = new TokenReader(typeContents, new Tokenizer(context.Version).Tokenize(typeContents, true));
            reader.Read();
            // The type statement parser starts on TYPE, reads the name t and the equals sign, and
            // returns with the reader on the added semicolon, because ParseTypeStructure reads
            // past the closing bracket. ParseTypeDeclarationStatement only ever creates a
            // TypeDeclarationStatementNode, so the cast holds.
            var statement = (TypeDeclarationStatementNode)parser.ParseTypeDeclarationStatement(reader);
            // Evaluating the declaration in an EmptyScope yields the type value whose
            // ComplexContents are returned; the wrapper name t exists only inside this call.
            return statement.Evaluate(new EmptyScope(false)).ComplexContents;
        }

        /// <summary>
        /// Parses an "function" keyword followed by argument names, an optional semicolon, an equals sign and an expression.
        /// </summary>
        /// <returns>
        /// A parsed version of the function signature.
        /// </returns>
        public static ParsedFunctionSignature ParseFunctionSignature(string signature)
        {
            // Prepends the FUNCTION keyword and appends a semicolon to make full parsing possible.
            signature = $"function{signature};";

            // As in ParseTypeContents, the text is wrapped so the ordinary function parser can
            // read it, here always with the FlowScriptVersion.Orig tokenizer whatever context is
            // in effect. For "(a, b) => a + b" the parsed text is "function(a, b) => a + b;".
            var parser = new ExpressionParser();
            var reader = new TokenReader(signature, new Tokenizer(FlowScriptVersion.Orig).Tokenize(signature, true));
            reader.SuppressingKeywords(ExpressionParser.statementOpeners);
            reader.Read();
            // An expression body stops at the added semicolon, which is why the predicate tests
            // only for Semicolon; a DO or curly block body is parsed as statements up to DONE or
            // the closing brace instead.
            var declarationNode = parser.ParseFunctionDeclarationStatement(reader, t => t.Type == TokenType.Semicolon);
            // Only a body that is exactly one ReturnStatementNode is accepted, which every
            // expression-bodied signature produces. An empty block, or a block whose single
            // statement is not a return, gets the SyntaxException, while SingleOrDefault itself
            // throws InvalidOperationException for a body of more than one statement.
            if (!(declarationNode.Body.SingleOrDefault() is ReturnStatementNode))
            {
                throw new SyntaxException("Function signature bodies must consist of a single return statement.");
            }
            return new ParsedFunctionSignature(declarationNode);
        }

        /// <summary>
        /// Used wherever a construct needs its own ExpressionNode ending at a known token. A
        /// terminator is required, and because allowEofBeforeUntil is false, reaching the end of
        /// the text before a matching token throws "Unexpected end of text". On success the reader
        /// is left on the matching token, not past it.
        /// </summary>
        internal ExpressionNode ParseExpressionUntil(TokenReader reader, Predicate<Token> until)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            if (until == null)
            {
                throw new ArgumentNullException(nameof(until));
            }

            return new ExpressionNode(ParseExpression(reader, until));
        }

        /// <summary>
        /// Kind of the last node seen by ConvertToPostfix, used to make operands and binary
        /// operators alternate: None before the first node, then whichever of operand, binary
        /// operator or unary operator came last.
        /// </summary>
        private enum ShuntingState
        {
            None,
            Operand,
            Operator,
            UnaryOperator
        }

        /// <summary>
        /// Shunting-yard conversion of the flat infix list into postfix. Parentheses never reach it
        /// because ParseParanthesizedExpression turns each group into one operand, so only an
        /// operator stack is needed. A binary operator first pops every stacked operator whose
        /// Precedence is greater than or equal to its own, which makes equal-precedence operators
        /// left-associative: a - b - c pops the first - when the second arrives, giving a b - c -.
        /// If * outranks -, a - b * c keeps - stacked and gives a b c * -.
        /// </summary>
        private IEnumerable<SyntaxTreeNode> ConvertToPostfix(IEnumerable<SyntaxTreeNode> nodes)
        {
            var postfix = new List<SyntaxTreeNode>();
            var operatorStack = new Stack<OperatorNode>();

            var state = ShuntingState.None;

            foreach (var node in nodes)
            {
                if (node is OperatorNode opNode)
                {
                    // Unary operators are pushed without popping anything, so they wait for their
                    // operand and can stack, as in - - a. A unary operator directly after an
                    // operand is an error; minus and times in that position were already
                    // classified as binary by ParseNextExpressionNode.
                    if (opNode.IsUnary)
                    {
                        if (state == ShuntingState.Operand)
                        {
                            throw new SyntaxException("Unexpected operator", null);
                        }
                        operatorStack.Push(opNode);
                        state = ShuntingState.UnaryOperator;
                        continue;
                    }

                    // A binary operator needs an operand directly before it, so an expression that
                    // starts with one, two binary operators in a row, or a binary operator right
                    // after a unary one, is rejected.
                    if (state != ShuntingState.Operand)
                    {
                        throw new SyntaxException("Unexpected operator", null);
                    }

                    var precedence = opNode.Precedence;
                    // Stacked unary operators are popped here too when their Precedence is at
                    // least the incoming one; a unary operator ranked lower than the incoming
                    // binary operator stays stacked and applies to the whole following operation.
                    while (operatorStack.Count > 0 && operatorStack.Peek().Precedence >= precedence)
                    {
                        postfix.Add(operatorStack.Pop());
                    }

                    operatorStack.Push(opNode);
                    state = ShuntingState.Operator;
                }
                else if (node is OperandNode)
                {
                    // Two operands in a row, such as a b, are rejected; calls, member access and
                    // similar suffixes are never separate operands here because ParseExpression
                    // already merged them into the preceding operand.
                    if (state == ShuntingState.Operand)
                    {
                        throw new SyntaxException("Unexpected operand", null);
                    }
                    postfix.Add(node);
                    state = ShuntingState.Operand;
                }
            }

            // Leftover operators come out in stack order, so the most recently pushed,
            // tightest-bound one is emitted first.
            while (operatorStack.Count > 0)
            {
                postfix.Add(operatorStack.Pop());
            }

            // The list must end on an operand, so a trailing binary operator or a lone unary
            // operator throws. An empty list throws here as well since the state is still None;
            // ParseExpression returns its empty list without calling this method when the reader
            // starts at the end.
            if (state != ShuntingState.Operand)
            {
                throw new SyntaxException("Expected an operand");
            }

            return postfix;
        }

        /// <summary>
        /// Core expression loop. until names the tokens that end this expression and is tested
        /// after every advance, so the reader stops on the terminator rather than past it;
        /// allowEofBeforeUntil lets the text end before any terminator, which the query clause
        /// parsers use. Each pass either folds a suffix into the last operand or appends the next
        /// operand or operator. A query keyword then hands the nodes so far, converted to postfix,
        /// to a clause parser whose single node becomes the whole result.
        /// </summary>
        private IEnumerable<SyntaxTreeNode> ParseExpression(TokenReader reader, Predicate<Token> until, bool allowEofBeforeUntil)
        {
            var parsed = new List<SyntaxTreeNode>();

            // Suppression is set on each entry, so an expression reached from inside a statement
            // block, where ParseStatement has unsuppressed keywords, still has the statement
            // openers suppressed.
            reader.SuppressingKeywords(ExpressionParser.statementOpeners);
            if (reader.IsAtEnd)
            {
                // An empty expression is allowed only when there is no terminator to wait for or
                // the caller accepts the end of the text; the empty list is returned as is,
                // bypassing ConvertToPostfix.
                if (until == null || allowEofBeforeUntil)
                {
                    return parsed;
                }
                else
                {
                    throw new SyntaxException("Unexpected end of text");
                }
            }

            while (true)
            {
                var last = parsed.LastOrDefault();

                // Suffix forms apply only directly after an operand. A < counts as the start of a
                // generic specialization only when IsGenericParameterList, run on a clone so the
                // real reader does not move, finds a closed list of symbols; a < b with nothing
                // closing it stays a comparison. ORDER and GROUP also need BY as the next token.
                if (last is OperandNode &&
                    (reader.CurrentIsAny(TokenType.Dot,
                        TokenType.ThinArrow, 
                        TokenType.OpeningParanthesis,
                        TokenType.OpeningBrace) ||
                    reader.CurrentIs(TokenType.LessThan) && IsGenericParameterList(reader.Clone()) ||
                    reader.CurrentIs(TokenType.Order) && reader.NextIs(TokenType.By) ||
                    reader.CurrentIs(TokenType.Group) && reader.NextIs(TokenType.By)
                    ))
                {
                    var operandNode = parsed.LastOrDefault() as OperandNode;
                    // Member access: OnBeforeParseDot gets the dot and ShowAllTableColumns before
                    // the member name is checked, and the name must be a Symbol token directly
                    // after the dot.
                    if (reader.CurrentIs(TokenType.Dot))
                    {
                        var showAll = reader.ShowAllTableColumns();
                        Delegate?.OnBeforeParseDot(reader.Current, operandNode, showAll);
                        if (!reader.NextIs(TokenType.Symbol))
                        {
                            throw new SyntaxException("Expected member name", reader.Current);
                        }
                        reader.Read();
                        var dotAccessorNode = new DotAccessorNode(reader.ExtractCurrent(), operandNode);
                        if (operandNode != null)
                        {
                            Delegate?.OnAfterParseDot(reader.Current, operandNode, dotAccessorNode);
                        }
                        // The accessor takes the place of the operand it applies to, so a.b.c
                        // nests as ((a).b).c and the list still ends in one operand.
                        parsed.Remove(last);
                        parsed.Add(dotAccessorNode);
                    }
                    else if (reader.CurrentIs(TokenType.Order))
                    {
                        parsed.Remove(last);
                        // Only the last operand becomes the ORDER BY source, not the whole
                        // expression so far: in x + t order by k the ordering wraps t alone. The
                        // clause parser returns at the caller's terminator or at the end of the
                        // text.
                        parsed.Add(ParseOrderByExpression(reader, Yield(last), until));

                        // Returning here keeps the terminator current; otherwise the shared checks
                        // below run and the Read moves on, which at the end of the text ends the
                        // loop.
                        if (until != null && until(reader.Current))
                        {
                            return ConvertToPostfix(parsed);
                        }
                    }
                    else if (reader.CurrentIs(TokenType.Group))
                    {
                        parsed.Remove(last);
                        parsed.Add(ParseGroupByExpression(reader, Yield(last), until));
                        if (until != null && until(reader.Current))
                        {
                            return ConvertToPostfix(parsed);
                        }
                    }
                    else if (reader.CurrentIs(TokenType.ThinArrow))
                    {
                        if (parsed.Count == 0)
                        {
                            throw new SyntaxException("Unexpected -> operator", reader.Current);
                        }
                        parsed.Remove(last);
                        // The arrow's expression body ends at the caller's terminator or at
                        // another ->, so chained arrows are handled one at a time; a body in curly
                        // braces ends at its closing brace instead.
                        parsed.Add(ParseScopedBlock(reader, operandNode, t => (until != null && until(t)) || t.Type == TokenType.ThinArrow));

                        if (reader.CurrentIs(TokenType.ThinArrow))
                        {
                            // Stepping back one token leaves the reader just before the next ->,
                            // so the Read below lands on it again and the next pass sees it as the
                            // current token after the ScopeNode just added.
                            reader.Back(1);
                        }
                    }
                    else if (reader.CurrentIs(TokenType.OpeningBrace) || reader.CurrentIs(TokenType.LessThan))
                    {
                        // A typed record T[...] and a generic specialization T<...> both take the
                        // place of the operand before them. ParseGenericTypeSpecialization is a
                        // lazy iterator, so ToList runs it here, while the object initializer is
                        // built and before the operand is removed.
                        if (reader.CurrentIs(TokenType.OpeningBrace))
                        {
                            parsed.Remove(last);
                            parsed.Add(ParseRecordLiteral(reader, operandNode));
                        }
                        else
                        {
                            var specialization = new SpecializationNode {
                                GenericValueExpression = operandNode,
                                TypeValueExpressions = ParseGenericTypeSpecialization(reader).ToList()
                            };
                            parsed.Remove(last);
                            parsed.Add(specialization);
                        }

                        // Both forms leave the reader on their closing ] or >, so this branch
                        // reads past it itself and repeats the end-of-text and terminator checks,
                        // then starts the next pass directly without the comma and clause keyword
                        // checks below.
                        if (!reader.Read())
                        {
                            if (until == null || allowEofBeforeUntil)
                            {
                                break;
                            }
                            else
                            {
                                throw new SyntaxException("Unexpected end of text");
                            }
                        }

                        if (until != null && reader.Current != null && until(reader.Current))
                        {
                            break;
                        }

                        continue;
                    }
                    else
                    {
                        // The remaining suffix is an opening parenthesis: the operand becomes the
                        // callee in its own ExpressionNode, the arguments are parsed into the call
                        // node, and the call takes the operand's place with the reader left on the
                        // closing parenthesis.
                        var functionCall = new FunctionCallNode {
                            FunctionExpression = new ExpressionNode(operandNode),
                            ParameterNodes = new List<OperandNode>()
                        };
                        ParseFunctionCallParameterList(reader, functionCall);
                        parsed.Remove(last);
                        parsed.Add(functionCall);
                    }
                }
                else
                {
                    // Everything else is a new operand or operator; passing the nodes so far lets
                    // ParseNextExpressionNode decide whether - or * is binary or unary.
                    parsed.Add(ParseNextExpressionNode(reader, parsed, until));
                }

                // Tested before Read because some nodes finish with the reader already on the
                // semicolon that ends this expression, such as a function declaration whose block
                // body stepped onto the caller's terminator; reading on would go past the end of
                // the statement.
                if (reader.CurrentIs(TokenType.Semicolon) && until != null && until(reader.Current))
                {
                    break;
                }
                // Read returns false at the end of the text, which ends the expression unless a
                // terminator was required and has not been seen.
                if (!reader.Read())
                {
                    if (until == null || allowEofBeforeUntil)
                    {
                        break;
                    }
                    else
                    {
                        throw new SyntaxException("Unexpected end of text");
                    }
                }
                // Each new token is tested against the terminator first, so terminators such as )
                // or , never reach ParseNextExpressionNode.
                if (until != null && reader.Current != null && until(reader.Current))
                {
                    break;
                }

                // A comma that is not a terminator starts a tuple: the nodes so far, in postfix,
                // are its first member and ParseTuple reads the rest. For a + 1, b the members are
                // a 1 + and b.
                if (reader.CurrentIs(TokenType.Comma))
                {
                    if (parsed.Count == 0)
                    {
                        throw new SyntaxException("Unexpected comma", reader.Current);
                    }
                    return Yield(ParseTuple(reader, ConvertToPostfix(parsed), until));
                }

                // An alias is taken only when AS is followed by a symbol; the reader then moves
                // one past the alias so the clause keyword after it, such as WHERE, is current.
                string alias = null;
                if (reader.CurrentIs(TokenType.As) && reader.NextIs(TokenType.Symbol))
                {
                    if (parsed.Count == 0)
                    {
                        throw new SyntaxException("Unexpected AS operator", reader.Current);
                    }
                    reader.Read();
                    alias = reader.ExtractCurrent();
                    reader.Read();
                }

                // Each query keyword ends the normal loop: the nodes so far become the clause's
                // source in postfix form, the clause parser reads up to the caller's terminator,
                // and the expression returns that single node. WHERE, INNER JOIN and EXCEPT WHERE
                // receive the alias; WITH and plain EXCEPT do not.
                if (reader.CurrentIs(TokenType.Where))
                {
                    if (parsed.Count == 0)
                    {
                        throw new SyntaxException("Unexpected WHERE operator", reader.Current);
                    }
                    return Yield(ParseWhereExpression(reader, ConvertToPostfix(parsed), alias, until));
                }
                else if (reader.CurrentIs(TokenType.InnerJoin))
                {
                    if (parsed.Count == 0)
                    {
                        throw new SyntaxException("Unexpected INNER JOIN operator", reader.Current);
                    }
                    return Yield(ParseJoinOnExpression(reader, ConvertToPostfix(parsed), alias, until));
                }
                else if (reader.CurrentIs(TokenType.With))
                {
                    if (parsed.Count == 0)
                    {
                        throw new SyntaxException("Unexpected WITH operator", reader.Current);
                    }
                    return Yield(ParseWithExpression(reader, ConvertToPostfix(parsed), alias, until));
                }
                else if (reader.CurrentIs(TokenType.Except))
                {
                    if (parsed.Count == 0)
                    {
                        throw new SyntaxException("Unexpected EXCEPT operator", reader.Current);
                    }

                    // One token of lookahead separates EXCEPT WHERE, which reads a filter
                    // expression, from plain EXCEPT, which reads a record expression.
                    if (reader.NextIs(TokenType.Where))
                    {
                        return Yield(ParseExceptWhereExpression(reader, ConvertToPostfix(parsed), until, alias));
                    }
                    else
                    {
                        return Yield(ParseExceptExpression(reader, ConvertToPostfix(parsed), until));
                    }
                }
            }

            // Reached only by a break, at a terminator or at the end of the text; the collected
            // infix nodes are reordered here.
            return ConvertToPostfix(parsed);
        }

        /// <summary>
        /// Parses source INNER JOIN other [AS alias] [ON left = right [AND left = right ...]],
        /// after ParseExpression has already taken the source and its alias. For a inner join b as
        /// x on a.id = x.id and a.k = x.k the node gets source a, other table b, other alias x and
        /// two JoinOnClause entries.
        /// </summary>
        private SyntaxTreeNode ParseJoinOnExpression(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, string alias, Predicate<Token> until)
        {
            if (!reader.CurrentIs(TokenType.InnerJoin))
            {
                throw new InvalidOperationException($"Reader must be at the INNER JOIN token");
            }

            var tableExpressionNode = new ExpressionNode(alreadyParsed);
            Delegate?.OnAfterParseInnerJoin(reader.Current);
            reader.Read();
            var joinNode = new JoinNode {
                TableExpressionNode = tableExpressionNode,
                Alias = alias,
            };
            var otherTableUntil = new Predicate<Token>(token => {
                return (until != null && until(token)) || token.Type == TokenType.On || token.Type == TokenType.As;
            });
            // When the text ends right after INNER JOIN, or the next token already ends the other
            // table, OtherTableExpressionNode stays unset.
            if (!reader.IsAtEnd)
            {
                if (otherTableUntil == null || !otherTableUntil(reader.Current))
                {
                    // The other table is parsed up to ON, AS or the caller's terminator, and the
                    // last node of its postfix result is kept as an OperandNode, which for a
                    // single table expression is that expression itself.
                    joinNode.OtherTableExpressionNode = ParseExpression(reader, otherTableUntil).Last() as OperandNode;
                }
            }

            string otherAlias = null;
            if (reader.CurrentIs(TokenType.As) && reader.NextIs(TokenType.Symbol))
            {
                reader.Read();
                otherAlias = reader.ExtractCurrent();
                reader.Read();
            }

            joinNode.OtherAlias = otherAlias;

            // ON is consumed when present; without it, clauses are still read from the current
            // token until the caller's terminator or the end of the text.
            if (reader.CurrentIs(TokenType.On))
            {
                Delegate?.OnBeforeParseJoinClause(joinNode.TableExpressionNode, joinNode.Alias, joinNode.OtherTableExpressionNode, joinNode.OtherAlias, reader.Current);
                reader.Read();
            }

            // Each pass reads one equality. A following AND, which arrives as a BinaryOperator
            // token whose text is compared case-insensitively, is consumed and reported to the
            // Delegate as the start of the next clause.
            while(!reader.IsAtEnd && !(until?.Invoke(reader.Current) ?? false))
            {
                joinNode.JoinOnClauses.Add(ParseJoinClause(reader, until, joinNode));
                if (reader.CurrentIs(TokenType.BinaryOperator) && reader.ExtractCurrent().Equals("AND", StringComparison.OrdinalIgnoreCase))
                {
                    Delegate?.OnBeforeParseJoinClause(joinNode.TableExpressionNode, joinNode.Alias, joinNode.OtherTableExpressionNode, joinNode.OtherAlias, reader.Current);
                    reader.Read();
                }
            }

            return joinNode;
        }

        /// <summary>
        /// Reads one left = right pair. Both sides stop at an AND operator, an equals sign or the
        /// caller's terminator and may run to the end of the text; the AND test reads the text of
        /// the current token, which is the token being tested since ParseExpression only tests
        /// reader.Current. A missing = after the left side throws, and the reader ends on AND, the
        /// terminator or the end.
        /// </summary>
        private JoinOnClause ParseJoinClause(TokenReader reader, Predicate<Token> until, JoinNode node)
        {
            var sourceValueNode = new ExpressionNode(ParseExpression(reader, x =>
                       x.Type == TokenType.BinaryOperator && reader.ExtractCurrent().Equals("AND", StringComparison.OrdinalIgnoreCase) ||
                       x.Type == TokenType.Equals || 
                       until?.Invoke(x) == true,
                    true));
            Delegate?.OnAfterParseJoinClause();
            Delegate?.OnBeforeParseJoinClause(node.TableExpressionNode, node.Alias, node.OtherTableExpressionNode, node.OtherAlias, sourceValueNode, reader.Current);
            if (!reader.CurrentIs(TokenType.Equals))
            {
                throw new SyntaxException("Expected a equal sign in the join clause", reader.Current);
            }
            reader.Read();
            var otherValueNode = new ExpressionNode(ParseExpression(reader, x =>
                       x.Type == TokenType.BinaryOperator && reader.ExtractCurrent().Equals("AND", StringComparison.OrdinalIgnoreCase) || 
                       x.Type == TokenType.Equals ||
                       until?.Invoke(x) == true,
                    true));
            Delegate?.OnAfterParseJoinClause();
            return new JoinOnClause(sourceValueNode, otherValueNode);
        }

        /// <summary>
        /// With no terminator, the end of the text closes the expression normally.
        /// </summary>
        private IEnumerable<SyntaxTreeNode> ParseExpression(TokenReader reader)
        {
            return ParseExpression(reader, null, false);
        }

        /// <summary>
        /// With a terminator, reaching the end of the text before it throws.
        /// </summary>
        private IEnumerable<SyntaxTreeNode> ParseExpression(TokenReader reader, Predicate<Token> until)
        {
            return ParseExpression(reader, until, false);
        }

        /// <summary>
        /// Turns the current token into one node by token type. Symbols, literals and operators are
        /// returned with the reader still on them; compound forms go to their own parsers, which
        /// leave the reader on their last token. Either way ParseExpression's Read then moves to
        /// the next token.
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
                Delegate?.OnParseVariable(reader.Current, node);
                return node;
            }
            else if (reader.CurrentIs(TokenType.Function))
            {
                // A FUNCTION expression inherits the caller's terminator, so an expression body
                // ends where the enclosing expression does; in let f = function x => x + 1; the
                // body stops at the semicolon.
                return ParseFunctionDeclarationStatement(reader, until);
            }
            else if (reader.CurrentIs(TokenType.StringLiteral))
            {
                var rawString = reader.ExtractCurrent();
                // Substring(1, Length - 2) drops the first and last character of the raw token
                // text, so raw text of length 5 yields its 3 inner characters; the content is not
                // otherwise processed here.
                var node = new StringLiteralNode(rawString.Substring(1, rawString.Length - 2));
                Delegate?.OnParseStringLiteral(reader.Current, node);
                return node;
            }
            else if (reader.CurrentIs(TokenType.InLineComment))
            {
                throw new NotImplementedException();
            }
            else if (reader.CurrentIs(TokenType.NumberLiteral))
            {
                var node = new NumericLiteralNode(reader.ExtractCurrent());
                Delegate?.OnParseNumericLiteral(reader.Current, node);
                return node;
            }
            else if ((reader.CurrentIs(TokenType.Minus) || reader.CurrentIs(TokenType.Times)))
            {
                // Minus and times are binary when the previous node is an operand and unary
                // otherwise: in a - b the - is binary, while in - b or a * - b the - is unary and
                // becomes an OperatorNode.UnaryMinunsString node.
                var previousNode = previous.LastOrDefault();
                if (previousNode != null && previousNode is OperandNode)
                {
                    var node = new OperatorNode(reader.ExtractCurrent());
                    Delegate?.OnParseBinaryOperator(reader.Current, node);
                    return node;
                }
                else
                {
                    var node = new OperatorNode(reader.CurrentIs(TokenType.Minus) ? OperatorNode.UnaryMinunsString : OperatorNode.UnaryTimesString);
                    Delegate?.OnParseUnaryOperator(reader.Current, node);
                    return node;
                }
            }
            else if (reader.CurrentIsAny(TokenType.BinaryOperator, TokenType.Equals, TokenType.LessThan, TokenType.GreaterThan, TokenType.Plus))
            {
                // A < or > reaching here is a comparison, since ParseExpression already took any <
                // that opens a generic specialization as a suffix.
                var node = new OperatorNode(reader.ExtractCurrent());
                Delegate?.OnParseBinaryOperator(reader.Current, node);
                return node;
            }
            else if (reader.CurrentIs(TokenType.UnaryOperator))
            {
                var node = new OperatorNode(reader.ExtractCurrent());
                Delegate?.OnParseUnaryOperator(reader.Current, node);
                return node;
            }
            else if (reader.CurrentIs(TokenType.OpeningParanthesis))
            {
                // A parenthesized group becomes one operand node, which is why ConvertToPostfix
                // never sees parentheses.
                return ParseParanthesizedExpression(reader);
            }
            else if (reader.CurrentIs(TokenType.OpeningCurlyBrace))
            {
                // A curly brace in operand position starts a lambda; braces after -> or in
                // function, FOR and IF bodies are handled by those parsers before they get here.
                return ParseLambdaExpression(reader);
            }
            else if (reader.CurrentIs(TokenType.OpeningBrace))
            {
                return ParseRecordLiteral(reader);
            }
            else if (reader.CurrentIs(TokenType.UnfinishedStringLiteral))
            {
                throw new SyntaxException("String literal not closed", reader.Current);
            }
            else if (reader.CurrentIs(TokenType.Case))
            {
                return ParseCaseExpression(reader);
            }
            else if (reader.CurrentIs(TokenType.Table))
            {
                return ParseTableExpression(reader);
            }
            else if (reader.CurrentIs(TokenType.Map))
            {
                return ParseMapExpression(reader);
            }
            else if (reader.CurrentIs(TokenType.Select))
            {
                // SELECT receives the caller's terminator so the FROM source parsed inside can
                // stop at it.
                return ParsePrefixSelectExpression(reader, until);
            }
            else
            {
                // Any other token, including a keyword no branch handles, is a syntax error naming
                // the token's text.
                throw new SyntaxException("Unexpected token '" + reader.ExtractCurrent() + "'", reader.Current);
            }
        }

        /// <summary>
        /// Checks, on a cloned reader, whether the &lt; at the cursor opens a list of type names:
        /// symbols with optional commas between them, each possibly followed by a nested list,
        /// closed by &gt;. An empty &lt;&gt; returns false, as does text ending before a &gt;. For
        /// &lt;T, List&lt;U&gt;&gt;, T is read, the comma skipped, List read, the nested call
        /// consumes &lt;U&gt; with its &gt;, and the outer &gt; returns true.
        /// </summary>
        private bool IsGenericParameterList(TokenReader reader)
        {
            if (!reader.CurrentIs(TokenType.LessThan))
            {
                return false;
            }

            var hasItems = false;
            reader.Read();
            while (!reader.IsAtEnd)
            {
                if (reader.CurrentIs(TokenType.GreaterThan))
                {
                    reader.Read();
                    return hasItems;
                }
                else if (!reader.CurrentIs(TokenType.Symbol))
                {
                    return false;
                }
                hasItems = true;
                reader.Read();
                // A nested list consumes its own closing >; the comma after it, as after a
                // symbol, is read below.
                if (reader.CurrentIs(TokenType.LessThan) && !IsGenericParameterList(reader))
                {
                    return false;
                }
                if (reader.CurrentIs(TokenType.Comma))
                {
                    reader.Read();
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a tuple once ParseExpression meets a comma: the first member is the already
        /// converted prefix, each later member runs to the next comma or the caller's terminator,
        /// and the reader is left on that terminator. Reaching the end of the text before a member
        /// starts throws.
        /// </summary>
        private TupleLiteralNode ParseTuple(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, Predicate<Token> until)
        {
            if (!reader.CurrentIs(TokenType.Comma))
            {
                throw new InvalidOperationException("Reader must be at the first comma of the tuple");
            }

            Delegate?.OnParseNextTupleField(reader.Current);
            reader.Read();
            var tuple = new TupleLiteralNode();
            tuple.Members.Add(new ExpressionNode(alreadyParsed));
            while (true)
            {
                if (reader.IsAtEnd)
                {
                    throw new SyntaxException($"Unexpected end of tuple");
                }

                var element = ParseExpression(reader, t => until != null && until(t) || t.Type == TokenType.Comma);
                tuple.Members.Add(new ExpressionNode(element));
                if (reader.CurrentIs(TokenType.Comma))
                {
                    Delegate?.OnParseNextTupleField(reader.Current);
                    reader.Read();
                    continue;
                }

                break;
            }
            return tuple;
        }

        /// <summary>
        /// Consumes an optional DISTINCT and reports whether it was there.
        /// </summary>
        private bool ParseDistinct(TokenReader reader)
        {
            if (reader.CurrentIs(TokenType.Distinct))
            {
                Delegate?.OnParseDistinct(reader.Current);
                reader.Read();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parses SELECT [DISTINCT] columns FROM source. The source is parsed first, on a clone
        /// skipped forward to FROM, so the Delegate learns the source before any column; the
        /// columns are then parsed on the real reader up to FROM, and the real reader finally jumps
        /// to where the clone stopped. The source therefore ends at the caller's terminator or at
        /// the end of the text.
        /// </summary>
        private SelectNode ParsePrefixSelectExpression(TokenReader reader, Predicate<Token> until)
        {
            var source = reader.Clone();
            if (source.SkipTo(TokenType.From))
            {
                source.Read();

                var sourceValueNode = new ExpressionNode(ParseExpression(source, until, true));
                Delegate?.OnBeforeParseSelectExpression(reader.Current, sourceValueNode);

                reader.Read();
                var distinct = ParseDistinct(reader);

                if (reader.CurrentIs(TokenType.From))
                {
                    // FROM directly after SELECT or SELECT DISTINCT means no columns, reported
                    // with SyntaxErrorKind.NothingSelected at the preceding token.
                    throw new SyntaxException("A SELECT statement must contain one or more columns, or the wildcard (*) symbol", reader.Previous, SyntaxErrorKind.NothingSelected);
                }

                var selections = ParseSelections(reader, t => t.Type == TokenType.From, out var wildcard);
                Delegate?.OnParseSelectFrom(reader.Current);
                reader.Read();

                // Going to one before the clone's position puts the reader on the last token of
                // the source, so ParseExpression's Read lands on the token that ended the source,
                // as with every other node.
                reader.GoTo(source.Index - 1);

                return new SelectNode(sourceValueNode, selections, distinct, wildcard);
            }
            else
            {
                // Without a FROM, the Delegate is still told of a select over an empty TableNode
                // and DISTINCT is still consumed before SelectFromKeywordMissing is thrown.
                Delegate?.OnBeforeParseSelectExpression(reader.Current, new ExpressionNode(new TableNode()));
                ParseDistinct(reader);
                throw new SyntaxException("Expected FROM keyword.", reader.Current, SyntaxErrorKind.SelectFromKeywordMissing);
            }
        }

        /// <summary>
        /// Reads columns up to the terminator: * sets wildcard and may sit anywhere in the list,
        /// every other column needs a name distinct from all earlier ones, and commas between
        /// entries are consumed. For a, b AS c, * the names are a and c with wildcard true; a, a
        /// throws DuplicateSelectColumn.
        /// </summary>
        private IReadOnlyList<Selection> ParseSelections(TokenReader reader, Predicate<Token> until, out bool wildcard)
        {
            wildcard = false;
            var selections = new List<Selection>();
            while (!reader.IsAtEnd && (until == null || !until(reader.Current)))
            {
                if (reader.CurrentIs(TokenType.Times))
                {
                    wildcard = true;
                    reader.Read();

                    if (reader.CurrentIs(TokenType.Comma))
                    {
                        Delegate?.OnBeforeParseSelection(reader.Current);
                        reader.Read();
                    }

                    continue;
                }

                var next = ParseNextSelection(reader, until);
                if (selections.Any(s => s.Alias == next.Alias))
                {
                    throw new SyntaxException("The same column name cannot be used twice", reader.Current, SyntaxErrorKind.DuplicateSelectColumn);
                }
                selections.Add(next);

                if (reader.CurrentIs(TokenType.Comma))
                {
                    Delegate?.OnBeforeParseSelection(reader.Current);
                    reader.Read();
                }

                if (reader.IsAtEnd)
                {
                    break;
                }
            }

            return selections;
        }

        /// <summary>
        /// A column ends at a comma, AS or the caller's terminator and may run to the end of the
        /// text. Its name comes from AS, which must be followed by a symbol, or else from the
        /// expression when its AllSymbols has exactly one entry; any other expression needs AS and
        /// throws SelectColumnHasAmbiguousName.
        /// </summary>
        private Selection ParseNextSelection(TokenReader reader, Predicate<Token> until)
        {
            var valueNode = new ExpressionNode(ParseExpression(reader, t => t.Type == TokenType.Comma || t.Type == TokenType.As || (until?.Invoke(t) ?? false), true));

            string alias = "";
            if (reader.CurrentIs(TokenType.As))
            {
                Delegate?.OnParseSelectionAs(reader.Current);
                reader.Read();
                if (!reader.CurrentIs(TokenType.Symbol))
                {
                    throw new SyntaxException("Expected a symbol after the AS keyword", reader.Current, SyntaxErrorKind.NoIdentifierAfterAsKeyword);
                }
                Delegate?.OnParseSelectionAsName(reader.Current);
                alias = reader.ExtractCurrentAndRead();
            }
            else if (valueNode.AllSymbols.Count() == 1)
            {
                alias = valueNode.AllSymbols.First();
            }
            else
            {
                throw new SyntaxException("All fields in a select clause must have a clearly defined name. Use the AS keyword to specify one.", reader.Previous, SyntaxErrorKind.SelectColumnHasAmbiguousName);
            }

            return new Selection(valueNode, alias);
        }

        /// <summary>
        /// Builds source WHERE filter; the filter runs up to ORDER or the caller's terminator and
        /// may end with the text, leaving the reader on ORDER when one follows.
        /// </summary>
        private WhereNode ParseWhereExpression(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, string alias, Predicate<Token> until)
        {
            if (!reader.CurrentIs(TokenType.Where))
            {
                throw new InvalidOperationException("Reader must be at the where token");
            }

            var source = new ExpressionNode(alreadyParsed);
            Delegate?.OnBeforeParseWhereExpression(reader.Current, source, alias);
            reader.Read();
            var node = new WhereNode {
                Alias = alias,
                SourceExpressionNode = source,
                FilterExpressionNode = new ExpressionNode(ParseExpression(reader, t => t.Type == TokenType.Order || (until != null && until(t)), true)),
            };
            Delegate?.OnAfterParseWhereExpression(node);
            return node;
        }

        /// <summary>
        /// Parses what follows -&gt;: a curly-brace body is a statement list ending at its closing
        /// brace, and anything else is one expression, wrapped in a return statement, that ends
        /// where until says. The operand before the arrow becomes the Head.
        /// </summary>
        private ScopeNode ParseScopedBlock(TokenReader reader, OperandNode head, Predicate<Token> until)
        {
            var node = new ScopeNode {
                Head = head
            };

            var headToken = reader.Current;
            reader.Read();
            Delegate?.OnBeforeParseScopedBlock(node, headToken, reader.CurrentIs(TokenType.OpeningCurlyBrace) ? reader.Current : null);
            if (reader.CurrentIs(TokenType.OpeningCurlyBrace))
            {
                reader.Read();
                node.Statements.AddRange(ParseStatements(reader, t => t.Type == TokenType.ClosingCurlyBrace));
            }
            else
            {
                node.Statements.Add(new ReturnStatementNode {
                    ReturnValue = ParseExpressionUntil(reader, until)
                });
            }
            
            Delegate?.OnAfterParseScopedBlock(node);

            return node;
        }

        /// <summary>
        /// Parses source WITH [fields] [WHERE filter], [fields] ...: each record literal becomes
        /// one reassignment, optionally limited by a WHERE filter ending at a comma or the caller's
        /// terminator. After each record the reader steps past its ], and the loop ends at the
        /// caller's terminator or the end of the text. For t with [a: 1] where b &gt; 0, [c: 2]
        /// there are two reassignments, only the first with a filter.
        /// </summary>
        private UpdatingNode ParseWithExpression(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, string alias, Predicate<Token> until)
        {
            if (!reader.CurrentIs(TokenType.With))
            {
                throw new InvalidOperationException("Reader must be at the with token");
            }

            var source = new ExpressionNode(alreadyParsed);
            Delegate?.OnBeforeParseWith(reader.Current, source);
            reader.Read();
            var node = new UpdatingNode {
                SourceExpressionNode = source,
            };
            do
            {
                var record = ParseRecordLiteral(reader);
                node.Reassignments.Add(new UpdatingNode.Reassignment(record));
                reader.Read();

                if (reader.CurrentIs(TokenType.Where))
                {
                    Delegate?.OnBeforeParseWithWhereClause(reader.Current);
                    reader.Read();

                    var filter = ParseExpression(reader, t => until != null && until(t) || t.Type == TokenType.Comma, true);
                    node.Reassignments.Last().WhereExpressionOrNull = new ExpressionNode(filter);
                }

                if (reader.CurrentIs(TokenType.Comma))
                {
                    reader.Read();
                }

                if (until != null && until(reader.Current))
                {
                    break;
                }
            }
            while (!reader.IsAtEnd);
            Delegate?.OnAfterParseWith(node);

            return node;
        }

        /// <summary>
        /// Parses ORDER BY expr [ASC|DESC], ...: each clause expression ends at a comma, ASC, DESC
        /// or the caller's terminator, and Descending is set only when DESC follows. For order by a
        /// desc, b the clauses are a descending and b ascending. The loop stops at the caller's
        /// terminator or the end of the text.
        /// </summary>
        private OrderByNode ParseOrderByExpression(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, Predicate<Token> until)
        {
            if (!(reader.CurrentIs(TokenType.Order) && reader.NextIs(TokenType.By)))
            {
                throw new InvalidOperationException("Reader must be at the ORDER and BY tokens");
            }

            var source = new ExpressionNode(alreadyParsed);
            Delegate?.OnBeforeParseOrderBy(source, reader.Current);
            reader.Read();
            Delegate?.OnBeforeParseOrderClause(reader.Current);
            reader.Read();
            var node = new OrderByNode {
                TableExpressionNode = source,
            };
            do
            {
                var valueExpression = ParseExpression(reader, x => until != null && until(x) ||
                           x.Type == TokenType.Comma ||
                           x.Type == TokenType.Ascending || x.Type == TokenType.Descending,
                        true);

                var descending = reader.CurrentIs(TokenType.Descending);
                var orderByExpression = new ExpressionNode(valueExpression);
                node.OrderClauses.Add(new OrderByNode.OrderByClause {
                    Evaluator = orderByExpression,
                    Descending = descending,
                });
                // The direction token goes to OnAfterParseOrderClause; when a comma follows, the
                // same clause is reported again with a null token before the next one starts, so a
                // clause with both a direction and a comma is reported twice.
                if (reader.CurrentIsAny(TokenType.Ascending, TokenType.Descending))
                {
                    Delegate?.OnAfterParseOrderClause(orderByExpression, reader.Current);
                    reader.Read();
                }

                if (reader.CurrentIs(TokenType.Comma))
                {
                    Delegate?.OnAfterParseOrderClause(orderByExpression, null);
                    Delegate?.OnBeforeParseOrderClause(reader.Current);
                    reader.Read();
                }

                if (until != null && until(reader.Current))
                {
                    break;
                }
            } 
            while (!reader.IsAtEnd);
            Delegate?.OnAfterParseOrderBy(node);
            return node;
        }

        /// <summary>
        /// Parses GROUP BY key [AS name], ... much like select columns: each key is read by
        /// ParseGroupByClause, key names must be distinct, commas are consumed, and the loop ends
        /// at the caller's terminator or the end of the text.
        /// </summary>
        private SyntaxTreeNode ParseGroupByExpression(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, Predicate<Token> until)
        {
            if (!(reader.CurrentIs(TokenType.Group) && reader.NextIs(TokenType.By)))
            {
                throw new InvalidOperationException("Reader must be at the GROUP and BY tokens");
            }

            var source = new ExpressionNode(alreadyParsed);
            Delegate?.OnBeforeParseGroupBy(source, reader.Current);
            reader.Read();
            Delegate?.OnBeforeParseGroupClause(reader.Current);
            reader.Read();
            var node = new GroupByNode {
                TableExpressionNode = source
            };

            while (!reader.IsAtEnd && (until == null || !until(reader.Current)))
            {
                var next = ParseGroupByClause(reader, until);
                if (node.GroupClauses.Any(s => s.Alias == next.Alias))
                {
                    throw new SyntaxException("The same column name cannot be used twice", reader.Current, SyntaxErrorKind.DuplicateSelectColumn);
                }
                node.GroupClauses.Add(next);

                if (reader.CurrentIs(TokenType.Comma))
                {
                    Delegate?.OnBeforeParseGroupClause(reader.Current);
                    reader.Read();
                }

                if (reader.IsAtEnd)
                {
                    break;
                }
            }
            
            // OnAfterParseGroupBy fires only when the loop ended at the terminator or the end of
            // the text; the node is returned either way.
            if ((until != null && until(reader.Current)) || reader.IsAtEnd)
            {
                Delegate?.OnAfterParseGroupBy(node);
                return node;
            }

            return node;
        }

        /// <summary>
        /// Mirrors ParseNextSelection: a key ends at a comma, AS or the terminator, and its name
        /// comes from AS or from a single entry in AllSymbols; anything else needs AS and throws
        /// SelectColumnHasAmbiguousName.
        /// </summary>
        private GroupByKey ParseGroupByClause(TokenReader reader, Predicate<Token> until)
        {
            var valueNode = new ExpressionNode(ParseExpression(reader, t => t.Type == TokenType.Comma || t.Type == TokenType.As || (until?.Invoke(t) ?? false), true));

            string alias = "";
            if (reader.CurrentIs(TokenType.As))
            {
                Delegate?.OnAfterParseGroupByAs(reader.Current);
                reader.Read();
                if (!reader.CurrentIs(TokenType.Symbol))
                {
                    throw new SyntaxException("Expected a symbol after the AS keyword", reader.Current, SyntaxErrorKind.NoIdentifierAfterAsKeyword);
                }
                Delegate?.OnParseGroupByAsName(reader.Current);
                alias = reader.ExtractCurrentAndRead();

            }
            else if(valueNode.AllSymbols.Count() == 1)
            {
                alias = valueNode.AllSymbols.First();
            }
            else
            {
                throw new SyntaxException("All fields in a group by clause must have a clearly defined name. Use the AS keyword to specify one.", reader.Previous, SyntaxErrorKind.SelectColumnHasAmbiguousName);
            }

            return new GroupByKey(valueNode, alias);
        }

        /// <summary>
        /// Parses source EXCEPT expression, where the expression runs to the caller's terminator,
        /// or to the end of the text when there is none.
        /// </summary>
        private ExceptNode ParseExceptExpression(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, Predicate<Token> until)
        {
            if (!reader.CurrentIs(TokenType.Except))
            {
                throw new InvalidOperationException("Reader must be at the except token");
            }

            var source = new ExpressionNode(alreadyParsed);
            Delegate?.OnBeforeParseExceptExpression(reader.Current, source);
            reader.Read();
            var node = new ExceptNode {
                SourceExpressionNode = source,
                RecordExpressionNode = new ExpressionNode(ParseExpression(reader, until))
            };
            Delegate?.OnAfterParseExceptExpression(node);
            return node;
        }

        /// <summary>
        /// Parses source EXCEPT WHERE filter. The EXCEPT token is kept so the Delegate gets both
        /// tokens in one call after the reader has moved onto WHERE; the filter then runs to the
        /// caller's terminator.
        /// </summary>
        private ExceptWhereNode ParseExceptWhereExpression(TokenReader reader, IEnumerable<SyntaxTreeNode> alreadyParsed, Predicate<Token> until, string alias)
        {
            if (!reader.CurrentIs(TokenType.Except))
            {
                throw new InvalidOperationException("Reader must be at the except token");
            }
            if (!reader.NextIs(TokenType.Where))
            {
                throw new InvalidOperationException("Reader's next token must be the where token");
            }

            var source = new ExpressionNode(alreadyParsed);
            var exceptToken = reader.Current;
            reader.Read();
            Delegate?.OnBeforeParseExceptWhereExpression(exceptToken, reader.Current, source, alias);
            reader.Read();
            var node = new ExceptWhereNode {
                Alias = alias,
                SourceExpressionNode = source,
                FilterExpressionNode = new ExpressionNode(ParseExpression(reader, until)),
            };
            Delegate?.OnAfterParseExceptWhereExpression(node);
            return node;
        }

        /// <summary>
        /// Parses TABLE(field, field, ...) into a TableNode of field names. TABLE and ( are read
        /// past in two steps, an empty list is accepted, and the reader is left on the closing
        /// parenthesis; any token other than a symbol, a comma or ) ends the list with an error,
        /// and running out of text throws.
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

            var openingParanthesisToken = reader.Current;
            reader.Read();
            reader.Read();

            var node = new TableNode();

            while (true)
            {
                if (reader.CurrentIs(TokenType.Symbol))
                {
                    node.FieldNames.Add(reader.ExtractCurrent());
                    reader.Read();
                }

                if (reader.IsAtEnd)
                {
                    throw new SyntaxException("Unexpected end of table declaration", openingParanthesisToken);
                }

                if (!reader.CurrentIs(TokenType.Comma))
                {
                    break;
                }
                reader.Read();
                continue;
            }

            if (!reader.CurrentIs(TokenType.ClosingParanthesis))
            {
                throw new SyntaxException("Unexpected token", reader.Current);
            }

            return node;
        }

        /// <summary>
        /// Parses MAP source AS [mapping]: the source runs to AS, which is required because
        /// reaching the end of the text first throws, and the mapping must be a record literal. The
        /// reader is left on the record's closing ].
        /// </summary>
        private MapNode ParseMapExpression(TokenReader reader)
        {
            if (!reader.CurrentIs(TokenType.Map))
            {
                throw new InvalidOperationException("Reader must be at the map token");
            }
            Delegate?.OnBeforeParseMapExpression(reader.Current);
            reader.Read();

            var tableValue = new ExpressionNode(ParseExpression(reader, t => t.Type == TokenType.As));
            Delegate?.OnParseMapAsExpression(tableValue, reader.Current);
            reader.Read();

            var node = new MapNode();
            node.SourceExpressionNode = tableValue;

            if (!reader.CurrentIs(TokenType.OpeningBrace))
            {
                throw new SyntaxException("Expected '['");
            }
            node.MappingExpression = ParseRecordLiteral(reader);
            Delegate?.OnAfterParseMapExpression(node);

            return node;
        }

        /// <summary>
        /// Parses CASE WHEN c THEN r ... [ELSE e] END. Each result ends at the next WHEN, ELSE or
        /// END, so the loop goes on while WHEN is current and stops at ELSE or END; the reader is
        /// left on END, which the Delegate receives.
        /// </summary>
        private CaseNode ParseCaseExpression(TokenReader reader)
        {
            if (!reader.CurrentIs(TokenType.Case))
            {
                throw new InvalidOperationException("Reader must be at the case token");
            }
            if (!reader.NextIs(TokenType.When))
            {
                throw new SyntaxException($"The {nameof(TokenType.Case).ToUpperInvariant()} keyword must be followed by {nameof(TokenType.When).ToUpperInvariant()}", reader.Current);
            }
            Delegate?.OnBeforeParseCaseExpression(reader.Current);
            reader.Read();

            var node = new CaseNode();
            while (!reader.IsAtEnd)
            {
                node.Cases.Add(ParseWhenClause(reader));
                if (reader.CurrentIs(TokenType.Else))
                {
                    node.DefaultCaseExpression = ParseElseClause(reader);
                    break;
                }
                else if (reader.CurrentIs(TokenType.End))
                {
                    break;
                }
                
            }
            Delegate?.OnAfterParseCaseExpression(reader.Current, node);
            return node;
        }

        /// <summary>
        /// The condition ends at THEN and the result at WHEN, END or ELSE; each needs its
        /// terminator before the end of the text.
        /// </summary>
        private CaseNode.WhenClause ParseWhenClause(TokenReader reader)
        {
            if (!reader.CurrentIs(TokenType.When))
            {
                throw new InvalidOperationException("Reader must be at the when token");
            }
            Delegate?.OnBeforeParseWhenClause(reader.Current);
            reader.Read();

            var node = new CaseNode.WhenClause {
                ConditionExpression = new ExpressionNode(ParseExpression(reader, t => t.Type == TokenType.Then)),
            };
            Delegate?.OnAfterParseWhenClause(node.ConditionExpression);
            Delegate?.OnBeforeParseThenClause(reader.Current);
            reader.Read();
            node.ResultExpression = new ExpressionNode(ParseExpression(reader, t => t.Type == TokenType.When || t.Type == TokenType.End || t.Type == TokenType.Else));
            Delegate?.OnAfterParseThenClause(node.ResultExpression);

            return node;
        }

        /// <summary>
        /// The default value runs to END, and the reader is left on END for ParseCaseExpression.
        /// </summary>
        private ExpressionNode ParseElseClause(TokenReader reader)
        {
            if (!reader.CurrentIs(TokenType.Else))
            {
                throw new InvalidOperationException("Reader must be at the else token");
            }

            Delegate?.OnBeforeParseElseClause(reader.Current);
            reader.Read();
            var expression = new ExpressionNode(ParseExpression(reader, t => t.Type == TokenType.End));
            Delegate?.OnAfterParseElseClause(expression);
            return expression;
        }

        /// <summary>
        /// Fills the call's ParameterNodes from ( arg, arg ... ). Each argument ends at a comma or
        /// ), commas between them are consumed, and the reader is left on ). For f() the loop never
        /// runs and the list stays empty; text ending before ) throws at the opening parenthesis,
        /// after OnAfterParseFunctionParameterList has already been called.
        /// </summary>
        private void ParseFunctionCallParameterList(TokenReader reader, FunctionCallNode node)
        {
            var openingParanthesis = reader.Current;
            if (openingParanthesis == null || openingParanthesis.Type != TokenType.OpeningParanthesis)
            {
                throw new InvalidOperationException("The reader has to be on an OpeningParanthesis token");
            }
            Delegate?.OnBeforeParseFunctionParameterList(openingParanthesis, node);
            reader.Read();
            while (!(reader.CurrentIs(TokenType.ClosingParanthesis) || reader.IsAtEnd))
            {
                ParseFunctionCallParameter(reader, node);
                if (reader.CurrentIs(TokenType.Comma))
                {
                    reader.Read();
                }
            }
            
            Delegate?.OnAfterParseFunctionParameterList(node);
            if (reader.IsAtEnd)
            {
                throw new SyntaxException("No matching closing paranthesis", openingParanthesis);
            }
        }

        /// <summary>
        /// An argument is any expression up to a comma or ), so a comma inside an argument ends it
        /// rather than starting a tuple. A nested call's ) is consumed by its own parameter list
        /// before this predicate sees it: in f(g(a), b) the first argument is g(a).
        /// </summary>
        private void ParseFunctionCallParameter(TokenReader reader, FunctionCallNode functionCallNode)
        {
            var node = new ExpressionNode();
            Delegate?.OnBeforeParseFunctionParameter(reader.Current, functionCallNode);
            var expression = ParseExpression(reader, t => t.Type == TokenType.Comma || t.Type == TokenType.ClosingParanthesis);
            node.AddChildren(expression);

            if (reader.IsAtEnd)
            {
                throw new SyntaxException("Expected end of parameter");
            }

            functionCallNode.ParameterNodes.Add(node);
            Delegate?.OnAfterParseFunctionParameter(reader.Current, node, functionCallNode);
        }

        /// <summary>
        /// Parses a type structure [field, field: Type, field = default] into a TypeDefinitionNode.
        /// Unlike ParseRecordLiteral it reads past the closing ] itself, so the reader ends on the
        /// token after the structure; a missing ] throws at the opening bracket.
        /// </summary>
        private TypeDefinitionNode ParseTypeStructure(TokenReader reader)
        {
            var node = new TypeDefinitionNode();

            var fields = new List<TypeDefinitionNode.Field>();

            var openingBrace = reader.Current;
            if (openingBrace == null || openingBrace.Type != TokenType.OpeningBrace)
            {
                throw new InvalidOperationException("The reader has to be on an OpeningBrace token");
            }

            reader.Read();
            while (!(reader.CurrentIs(TokenType.ClosingBrace) || reader.IsAtEnd))
            {
                fields.Add(ParseTypeField(reader, TokenType.ClosingBrace, true));

                if (reader.CurrentIs(TokenType.Comma))
                {
                    reader.Read();
                }
            }
            if (!reader.CurrentIs(TokenType.ClosingBrace))
            {
                throw new SyntaxException("No matching closing brace", openingBrace);
            }
            reader.Read();
            node.Fields.AddRange(fields);
            return node;
        }

        /// <summary>
        /// Parses one field of a type structure, argument list or return type. With includeLabel
        /// the forms are name, name = default, name: Type, name: *Type, name: simple and name:
        /// [structure]; without it the label is _ and only the type part is read. A symbol type
        /// gives kind Record, a leading * gives Table, and any form may end with = default, read up
        /// to a comma or endTokenType. For x: *Row the field has label x, kind Table and type name
        /// Row.
        /// </summary>
        private TypeDefinitionNode.Field ParseTypeField(TokenReader reader, TokenType endTokenType, bool includeLabel)
        {
            ICanBeEvaluated definition = null;
            string fieldLabel = null;

            var typeKind = WorkflowVariable.VariableType.Simple;
            string typeName = null;
            TypeDefinitionNode typeStructure = null;

            if (!includeLabel)
            {
                fieldLabel = "_";
            }

            if (!includeLabel || (reader.CurrentIs(TokenType.Symbol) && reader.NextIs(TokenType.Colon)))
            {
                if (includeLabel)
                {
                    fieldLabel = reader.ExtractCurrent();
                    Delegate?.OnBeforeParseComplexTypeField(fieldLabel, reader.Current, reader.Next);
                    reader.Read();
                    reader.Read();
                }

                Token typeNameToken = null;

                typeKind = WorkflowVariable.VariableType.Record;
                if (reader.CurrentIs(TokenType.Times))
                {
                    typeKind = WorkflowVariable.VariableType.Table;
                    reader.Read();
                }

                if (reader.CurrentIs(TokenType.Symbol))
                {
                    typeName = reader.ExtractCurrent();
                    typeNameToken = reader.Current;

                    // The name simple is matched by exact, case-sensitive text and replaces
                    // whatever kind was set before, Table from a leading * included.
                    if (typeName == "simple")
                    {
                        typeKind = WorkflowVariable.VariableType.Simple;
                    }
                    reader.Read();
                }
                else if (reader.CurrentIs(TokenType.OpeningBrace))
                {
                    typeStructure = ParseTypeStructure(reader);
                }
                else
                {
                    throw new SyntaxException($"Expected a type name or a type structure for field '{fieldLabel}'.", reader.Current);
                }
                Delegate?.OnAfterParseComplexTypeField(typeName, typeNameToken);
            }
            else if (reader.CurrentIs(TokenType.Symbol) && (reader.NextIs(TokenType.Comma) || reader.NextIs(endTokenType) || reader.NextIs(TokenType.Equals)))
            {
                // A plain label is accepted only when a comma, the end token or = follows it;
                // anything else, such as a second symbol, is reported as a missing field label.
                var labelToken = reader.Current;
                fieldLabel = reader.ExtractCurrent();
                reader.Read();
                Delegate?.OnParseSimpleTypeField(fieldLabel, labelToken);
            }
            else
            {
                throw new SyntaxException("Expected a field label.", reader.Current);
            }

            if (reader.CurrentIs(TokenType.Equals))
            {
                Delegate?.OnBeforeParseFieldDefaultValue(reader.Current);
                reader.Read();
                var default_ = new ExpressionNode(ParseExpression(reader, t => t.Type == TokenType.Comma || t.Type == endTokenType));
                Delegate?.OnAfterParseFieldDefaultValue(default_);
                definition = default_;
            }

            // Some token, normally a comma or endTokenType, must follow the field; the caller
            // consumes it.
            if (reader.IsAtEnd)
            {
                throw new SyntaxException("Expected field terminator");
            }

            return new TypeDefinitionNode.Field(fieldLabel, typeKind, typeName, typeStructure, definition);
        }

        private RecordLiteralNode ParseRecordLiteral(TokenReader reader)
        {
            return ParseRecordLiteral(reader, null);
        }

        /// <summary>
        /// Parses [field, field: expr, ...] into a RecordLiteralNode, typed by the operand before
        /// it when one is given, as in T[a: 1]. The names collected so far are passed on for the
        /// Delegate; the reader is left on the closing ], and text ending before it throws at the
        /// opening bracket.
        /// </summary>
        private RecordLiteralNode ParseRecordLiteral(TokenReader reader, OperandNode typeExpression)
        {
            var node = new RecordLiteralNode();

            var fields = new List<RecordLiteralNode.Field>();

            var openingBrace = reader.Current;
            if (openingBrace == null || openingBrace.Type != TokenType.OpeningBrace)
            {
                throw new InvalidOperationException("The reader has to be on an OpeningBrace token");
            }
            if (typeExpression != null)
            {
                Delegate?.OnBeforeParseTypedRecordLiteral(typeExpression, openingBrace, node);
            } 
            else
            {
                Delegate?.OnBeforeParseRecordLiteral(reader.Current, node);
            }

            reader.Read();
            while (!(reader.CurrentIs(TokenType.ClosingBrace) || reader.IsAtEnd))
            {
                fields.Add(ParseRecordField(reader, fields.Select(f => f.Name)));
                if (reader.CurrentIs(TokenType.Comma))
                {
                    reader.Read();
                }
            }
            if (reader.IsAtEnd)
            {
                throw new SyntaxException("No matching closing brace", openingBrace);
            }

            node.Fields.AddRange(fields);
            node.ExplicitTypeOrNull = typeExpression;
            Delegate?.OnAfterParseRecordLiteral(reader.Current, node);

            return node;
        }

        /// <summary>
        /// A field is either name: expression, where the expression ends at a comma or ], or a bare
        /// name defined by the symbol of the same name, as in [a, b: 2] where field a is defined by
        /// the symbol a. The Delegate receives the earlier names combined with this one through
        /// And.
        /// </summary>
        private RecordLiteralNode.Field ParseRecordField(TokenReader reader, IEnumerable<string> alreadyParsedFields)
        {
            ExpressionNode definition = null;
            string fieldLabel = null;

            if (reader.CurrentIs(TokenType.Symbol) && reader.NextIs(TokenType.Colon))
            {
                fieldLabel = reader.ExtractCurrent();
                Delegate?.OnBeforeParseExplicitlyNamedRecordField(fieldLabel, reader.Current, reader.Next);
                reader.Read();
                reader.Read();

                definition = new ExpressionNode(ParseExpression(reader, t => t.Type == TokenType.Comma || t.Type == TokenType.ClosingBrace));
            }
            else if (reader.CurrentIs(TokenType.Symbol) && (reader.NextIs(TokenType.Comma) || reader.NextIs(TokenType.ClosingBrace)))
            {
                var labelToken = reader.Current;
                fieldLabel = reader.ExtractCurrent();
                reader.Read();

                var firstDefinitionToken = new SymbolNode(fieldLabel);
                definition = new ExpressionNode(firstDefinitionToken);
                Delegate?.OnBeforeParseImplicitlyNamedRecordField(labelToken, firstDefinitionToken);
            }
            else
            {
                throw new SyntaxException("Expected field label", reader.Current);
            }

            if (reader.IsAtEnd)
            {
                throw new SyntaxException("Expected field terminator");
            }

            Delegate?.OnAfterParseRecordField(reader.Current, definition, alreadyParsedFields.And(fieldLabel));
            return new RecordLiteralNode.Field(fieldLabel, definition);
        }

        /// <summary>
        /// () gives an empty ExpressionNode; otherwise the inner expression runs to the matching ),
        /// nested parentheses being consumed by their own calls, and the reader is left on it.
        /// </summary>
        private ParanthesizedExpressionNode ParseParanthesizedExpression(TokenReader reader)
        {
            if (!reader.CurrentIs(TokenType.OpeningParanthesis))
            {
                throw new InvalidOperationException("The reader has to be on an OpeningParanthesis token");
            }
            var openingParanthesis = reader.Current;
            Delegate?.OnBeforeParseParanthesizedExpression(reader.Current);
            var node = new ParanthesizedExpressionNode();
            reader.Read();

            if (reader.CurrentIs(TokenType.ClosingParanthesis))
            {
                node.ExpressionNode = new ExpressionNode();
            }
            else
            {
                node.ExpressionNode = new ExpressionNode(ParseExpression(reader, x => x.Type == TokenType.ClosingParanthesis));
                if (reader.IsAtEnd)
                {
                    throw new SyntaxException("No matching closing paranthesis", openingParanthesis);
                }
            }
            Delegate?.OnAfterParseParanthesizedExpression(reader.Current, node);
            return node;
        }

        /// <summary>
        /// { expression } becomes a LambdaExpressionNode whose body runs to the closing curly
        /// brace, where the reader is left; the braces hold one expression, not statements as after
        /// -&gt;.
        /// </summary>
        private LambdaExpressionNode ParseLambdaExpression(TokenReader reader)
        {
            if (!reader.CurrentIs(TokenType.OpeningCurlyBrace))
            {
                throw new InvalidOperationException("The reader has to be on an OpeningCurlyBrace token");
            }
            Delegate?.OnBeforeParseLambdaExpression(reader.Current);
            var openBrace = reader.Current;
            reader.Read();
            var node = new LambdaExpressionNode();

            node.ExpressionNode = new ExpressionNode(ParseExpression(reader, x => x.Type == TokenType.ClosingCurlyBrace));
            if (reader.IsAtEnd)
            {
                throw new SyntaxException("No matching end of lambda expression", openBrace);
            }

            Delegate?.OnAfterParseLambdaExpression(reader.Current, node);
            return node;
        }

        /// <summary>
        /// Reads statements until until matches the current token, leaving the reader on that
        /// terminator, or, with no terminator, until the text ends. Each statement parser leaves
        /// the reader on its last token, usually the semicolon, so the Read after each statement
        /// moves to the next statement's first token. A failing statement is skipped up to the next
        /// semicolon and kept as a ParserErrorNode so parsing goes on; the exception is rethrown
        /// only when no semicolon remains.
        /// </summary>
        private IEnumerable<StatementNode> ParseStatements(TokenReader reader, Predicate<Token> until)
        {
            var statements = new List<StatementNode>();

            if (reader.IsAtEnd)
            {
                return Enumerable.Empty<StatementNode>();
            }

            do
            {
                // The start is recorded before parsing so a skipped statement's error span runs
                // from its first token up to its semicolon.
                var start = reader.Current.Start;
                try
                {
                    statements.Add(ParseStatement(reader));
                }
                catch (Exception ex)
                {
                    // Every exception type is caught here. In let a = ; let b = 1; the first
                    // statement fails on the semicolon as an unexpected token, the reader is
                    // already on ;, the error node spans from let to it, and parsing resumes at
                    // the second let.
                    while (!reader.IsAtEnd && !reader.CurrentIs(TokenType.Semicolon))
                    {
                        reader.Read();
                    }
                    if (reader.CurrentIs(TokenType.Semicolon))
                    {
                        var errorNode = new ParserErrorNode { ParserError = ex };
                        Delegate?.OnDodgedParserError(start, reader.Current.Start - start, errorNode);
                        statements.Add(errorNode);
                    }
                    else
                    {
                        throw;
                    }
                }

                // The end of the text is fine at the top level but throws inside a block whose
                // closing token has not yet been seen.
                if (!reader.Read())
                {
                    if (until == null)
                    {
                        return statements;
                    }
                    else
                    {
                        throw new SyntaxException("Unexpected end of text");
                    }
                }
            }
            while (until == null || (reader.Current == null || !until(reader.Current)));

            return statements;
        }

        private IEnumerable<StatementNode> ParseStatements(TokenReader reader)
        {
            return ParseStatements(reader, null);
        }

        /// <summary>
        /// Keywords that open statements; expression parsing suppresses them on the reader so they
        /// are not taken as statement openers there, and ParseStatement lifts the suppression at
        /// each statement boundary.
        /// </summary>
        private static TokenType[] statementOpeners = new TokenType[] {
            TokenType.Let, 
            TokenType.Set,
            TokenType.Type,
            TokenType.Return,
            TokenType.For,
            TokenType.If,
            TokenType.Call,
            TokenType.Error,
            TokenType.Continue,
            TokenType.Break
        };
        /// <summary>
        /// Read access to the same opener list for code outside this class.
        /// </summary>
        internal static IEnumerable<TokenType> StatementOpenerKeywords => statementOpeners;
        /// <summary>
        /// Parses one statement starting at the current token, dispatching on its keyword; a symbol
        /// directly followed by = is an assignment without SET. Any other start is parsed as an
        /// expression that must be exactly one function call, turned into a CallNode, so f(x); is a
        /// valid statement and x + 1; is not. The reader is left on the statement's last token.
        /// </summary>
        private StatementNode ParseStatement(TokenReader reader)
        {
            StatementNode node = null;

            Delegate?.OnBeforeParseStatement(reader.Current);
            // Openers must be recognizable here even when an enclosing expression suppressed them;
            // most statement parsers suppress them again after their keyword, and the second
            // UnsuppressKeywords undoes that before control returns to the statement list.
            reader.UnsuppressKeywords();
            if (reader.CurrentIs(TokenType.Let))
            {
                node = ParseDeclarationStatement(reader);
            }
            else if (reader.CurrentIs(TokenType.Set) || (reader.CurrentIs(TokenType.Symbol) && reader.NextIs(TokenType.Equals)))
            {
                node = ParseAssignmentStatement(reader);
            }
            else if (reader.CurrentIs(TokenType.Type))
            {
                node = ParseTypeDeclarationStatement(reader);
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
                Delegate?.OnParseContinueStatement(reader.Current);
                reader.Read();
            }
            else if (reader.CurrentIs(TokenType.InLineComment))
            {
                throw new NotImplementedException();
            }
            else if (reader.CurrentIs(TokenType.Break))
            {
                node = new BreakStatementNode();
                Delegate?.OnParseBreakStatement(reader.Current);
                reader.Read();
            }
            else
            {
                var node2 = ParseExpressionStatement(reader);
                if (node2.Expression.HasSingleChild<FunctionCallNode>())
                {
                    node = new CallNode { FunctionCall = node2.Expression.GetSingleChild<FunctionCallNode>() };
                }
                else
                {
                    throw new SyntaxException("Only function calls can be used as statements.");
                }
            }

            Delegate?.OnAfterParseStatement(reader.Current);
            reader.UnsuppressKeywords();
            return node;
        }

        /// <summary>
        /// Parses TYPE Name [&lt;T, ...&gt;] = [structure]. The name must be a symbol, generic
        /// names use the same list parser as function generics, and since ParseTypeStructure reads
        /// past the closing ], the reader ends on the token after it, normally the semicolon the
        /// statement list then reads past.
        /// </summary>
        private StatementNode ParseTypeDeclarationStatement(TokenReader reader)
        {
            if (!reader.CurrentIs(TokenType.Type))
            {
                throw new InvalidOperationException("Reader must be at the TYPE token.");
            }

            var typeToken = reader.Current;
            reader.Read();

            reader.SuppressingKeywords(statementOpeners);
            if (!reader.CurrentIs(TokenType.Symbol))
            {
                throw new SyntaxException("Expected a type name.");
            }
            var typeName = reader.ExtractCurrent();

            Delegate?.OnBeforeParseTypeDeclaration(typeToken, reader.Current, typeName);
            reader.Read();

            var genericNames = new List<string>();
            if (reader.CurrentIs(TokenType.LessThan))
            {
                genericNames.AddRange(ParseFunctionGenericArgumentList(reader));
            }

            if (!reader.CurrentIs(TokenType.Equals))
            {
                throw new SyntaxException("Expected '='", reader.Current);
            }
            reader.Read();

            var structure = ParseTypeStructure(reader);

            var node = new TypeDeclarationStatementNode {
                TypeName = typeName,
                Structure = structure,
                GenericArgumentNames = genericNames
            };
            Delegate?.OnAfterParseTypeDeclaration(node, typeToken, reader.Current);
            return node;
        }

        /// <summary>
        /// Parses LET name = expression; and leaves the reader on the semicolon. When the value is
        /// a single function declaration it is given the variable's name, so in let f = function x
        /// =&gt; x + 1; the function node is named f.
        /// </summary>
        private StatementNode ParseDeclarationStatement(TokenReader reader)
        {
            if (!reader.CurrentIs(TokenType.Let))
            {
                throw new InvalidOperationException("Reader must be at the LET token.");
            }
            var letToken = reader.Current;
            Delegate?.OnBeforeParseLetStatement(reader.Current);
            reader.Read();

            reader.SuppressingKeywords(statementOpeners);
            if (!reader.CurrentIs(TokenType.Symbol))
            {
                throw new SyntaxException("Expected a symbol", reader.Current);
            }
            var name = reader.ExtractCurrent();
            reader.Read();

            if (!reader.CurrentIs(TokenType.Equals))
            {
                throw new SyntaxException("Expected '='", reader.Current);
            }
            Delegate?.OnBeforeParseAssignment(reader.Previous, reader.Current, name, true);
            reader.Read();

            var expressionNode = ParseExpressionUntil(reader, t => t.Type == TokenType.Semicolon);
            var node = new DeclarationStatementNode {
                VariableName = name,
                Expression = expressionNode,
            };

            if (expressionNode.HasSingleChild<FunctionDeclarationNode>())
            {
                expressionNode.GetSingleChild<FunctionDeclarationNode>().Name = name;
            }

            Delegate?.OnAfterParseLetStatement(node, letToken, reader.Current);
            return node;
        }

        /// <summary>
        /// Parses FUNCTION [&lt;T, ...&gt;] arguments [: ReturnType] =&gt; body. A body opened with
        /// DO or { is a statement list ending at DONE, or also at } when it opened with {; any
        /// other body is one expression, wrapped in a return statement, that ends where until says.
        /// The return type is read as an unlabeled field ending at =&gt;.
        /// </summary>
        private FunctionDeclarationNode ParseFunctionDeclarationStatement(TokenReader reader, Predicate<Token> until)
        {
            if (!reader.CurrentIs(TokenType.Function))
            {
                throw new InvalidOperationException("Reader must be at the FUNCTION token.");
            }

            Delegate?.OnBeforeParseFunctionDeclaration(reader.Current);
            reader.Read();

            var genericNames = Enumerable.Empty<string>();
            if (reader.CurrentIs(TokenType.LessThan))
            {
                genericNames = ParseFunctionGenericArgumentList(reader).ToList();
            }

            var args = ParseFunctionArgumentList(reader).ToList();
            TypeDefinitionNode.Field explicitReturnType = null;

            if (reader.CurrentIs(TokenType.Colon))
            {
                reader.Read();
                explicitReturnType = ParseTypeField(reader, TokenType.Lambda, false);
            }

            if (!reader.CurrentIs(TokenType.Lambda))
            {
                throw new SyntaxException("Expected =>", reader.Current);
            }

            Delegate?.OnBeforeParseFunctionDeclarationBody(reader.Current, args);
            reader.Read();

            if (reader.CurrentIs(TokenType.Do) || reader.CurrentIs(TokenType.OpeningCurlyBrace))
            {
                var usesCurlySyntax = reader.CurrentIs(TokenType.OpeningCurlyBrace);
                Delegate?.OnBeforeParseDoBlock(reader.Current);
                reader.Read();
                var decl = new FunctionDeclarationNode {
                    Arguments = args,
                    ExplicitReturnTypeOrNull = explicitReturnType,
                    GenericArgumentNames = genericNames.ToList(),
                    Body = ParseStatements(reader, t => t.Type == TokenType.Done || (usesCurlySyntax && t.Type == TokenType.ClosingCurlyBrace)).ToList()
                };
                if (reader.Current != null)
                {
                    Delegate?.OnAfterParseDoBlock(decl.Body, reader.Current);
                }
                Delegate?.OnAfterParseFunctionDeclarationBody(decl);

                // A block body leaves the reader on DONE or }, so when the token after it matches
                // the caller's terminator the reader steps onto it; in let f = function x => do
                // ... done; this puts the reader on the semicolon, where ParseExpression stops.
                if (until != null && until(reader.Next))
                {
                    reader.Read();
                }
                return decl;
            }
            else
            {
                var decl = new FunctionDeclarationNode {
                    Arguments = args,
                    ExplicitReturnTypeOrNull = explicitReturnType,
                    GenericArgumentNames = genericNames.ToList(),
                    Body = new List<StatementNode> {
                        new ReturnStatementNode  {
                            // The expression body takes the caller's terminator, so it ends
                            // wherever the surrounding expression or statement ends.
                            ReturnValue = ParseExpressionUntil(reader, until)
                        }
                    }
                };
                Delegate?.OnAfterParseFunctionDeclarationBody(decl);

                return decl;
            }
        }

        /// <summary>
        /// Lazy iterator: nothing, not even the check for &lt;, runs until the result is
        /// enumerated, and the end-of-text check runs only when enumeration finishes, so the
        /// caller's ToList forces both. Parameters are separated by commas and the reader is left
        /// on the closing &gt;.
        /// </summary>
        private IEnumerable<OperandNode> ParseGenericTypeSpecialization(TokenReader reader)
        {
            var firstToken = reader.Current;
            reader.Expect(TokenType.LessThan);
            reader.Read();

            Delegate?.OnBeforeParseGenericTypeSpecialization(firstToken);

            while (!reader.CurrentIs(TokenType.GreaterThan) && !reader.IsAtEnd)
            {
                yield return ParseGenericTypeSpecializationParameter(reader);

                if (reader.CurrentIs(TokenType.Comma))
                {
                    reader.Read();
                }
            }

            Delegate?.OnAfterParseGenericTypeSpecialization();

            if (reader.IsAtEnd)
            {
                throw new SyntaxException("No matching closing bracket", firstToken);
            }
        }

        /// <summary>
        /// A parameter ends at a comma or &gt;, so a &gt; comparison inside a specialization has to
        /// be parenthesized.
        /// </summary>
        private OperandNode ParseGenericTypeSpecializationParameter(TokenReader reader)
        {
            var node = new ExpressionNode();

            Delegate?.OnBeforeParseGenericTypeSpecializationParameter(reader.Current);
            var expression = ParseExpression(reader, t => t.Type == TokenType.Comma || t.Type == TokenType.GreaterThan);
            node.AddChildren(expression);

            if (reader.IsAtEnd)
            {
                throw new SyntaxException("Expected end of parameter");
            }

            Delegate?.OnAfterParseGenericTypeSpecializationParameter(reader.Current);
            return node;
        }

        /// <summary>
        /// Lazy iterator over the names in &lt;T, U&gt;: each name is read as the caller
        /// enumerates, commas between names are optional, the first non-symbol must be the closing
        /// &gt;, and the reader ends on the token after it. Callers enumerate it fully through
        /// ToList or AddRange before reading on.
        /// </summary>
        private IEnumerable<string> ParseFunctionGenericArgumentList(TokenReader reader)
        {
            reader.Expect(TokenType.LessThan);

            reader.Read();
            while (reader.CurrentIs(TokenType.Symbol))
            {
                yield return reader.ExtractCurrent();
                reader.Read();

                if (reader.CurrentIs(TokenType.Comma))
                {
                    reader.Read();
                }
            }

            reader.Expect(TokenType.GreaterThan);

            reader.Read();
        }

        /// <summary>
        /// Arguments are either one bare symbol, as in function x =&gt; ..., giving a single Simple
        /// field, or a parenthesized list of type fields such as (a, b: Row, c = 1) ending at ).
        /// Unlike the generic list it is not an iterator and runs at once, leaving the reader after
        /// the list where the caller looks for : or =&gt;.
        /// </summary>
        private IEnumerable<TypeDefinitionNode.Field> ParseFunctionArgumentList(TokenReader reader)
        {
            if (reader.CurrentIs(TokenType.Symbol))
            {
                Delegate?.OnParseFunctionParameterDeclaration(reader.Current);
                var argumentName = reader.ExtractCurrent();
                reader.Read();

                return Yield(new TypeDefinitionNode.Field(argumentName, WorkflowVariable.VariableType.Simple, null, null, null));
            }
            else if (reader.CurrentIs(TokenType.OpeningParanthesis))
            {
                reader.Read();
                var argumentNames = new List<TypeDefinitionNode.Field>();

                while (!reader.CurrentIs(TokenType.ClosingParanthesis) && !reader.IsAtEnd)
                {
                    argumentNames.Add(ParseTypeField(reader, TokenType.ClosingParanthesis, true));

                    if (reader.CurrentIs(TokenType.Comma))
                    {
                        reader.Read();
                    }
                }

                if (!reader.CurrentIs(TokenType.ClosingParanthesis))
                {
                    throw new SyntaxException($"Expected ')'", reader.Current);
                }
                reader.Read();
                return argumentNames;
            }
            else
            {
                throw new SyntaxException("Unexpected token", reader.Current);
            }
        }

        /// <summary>
        /// FOR takes an iterator symbol and then IN, which arrives as a BinaryOperator token whose
        /// text is compared after ToUpperInvariant, so in is accepted in any case; any other token
        /// after the symbol is a syntax error.
        /// </summary>
        private StatementNode ParseForLoop(TokenReader reader)
        {
            if (!reader.CurrentIs(TokenType.For))
            {
                throw new InvalidOperationException("Reader must be at the FOR token.");
            }

            Delegate?.OnBeforeParseForLoop(reader.Current);
            reader.Read();

            reader.SuppressingKeywords(statementOpeners);
            if (!reader.CurrentIs(TokenType.Symbol))
            {
                throw new SyntaxException("Expected a symbol", reader.Current);
            }
            var iteratorName = reader.ExtractCurrent();
            reader.Read();

            if (reader.CurrentIs(TokenType.BinaryOperator) && reader.ExtractCurrent().ToUpperInvariant() == "IN")
            {
                return ParseForEachStatement(reader, iteratorName);
            }
            else
            {
                throw new SyntaxException("Unexpected token", reader.Current);
            }
        }

        /// <summary>
        /// Parses the rest of FOR x IN source with one of three bodies: DO statements DONE, : one
        /// statement, or { statements }, where DONE also closes the curly form. The source ends at
        /// DO, : or {. A single statement leaves the reader on its last token; a block leaves it on
        /// DONE or }.
        /// </summary>
        private ForEachStatementNode ParseForEachStatement(TokenReader reader, string iteratorName)
        {
            if (!(reader.CurrentIs(TokenType.BinaryOperator) && reader.ExtractCurrent().ToUpperInvariant() == "IN"))
            {
                throw new InvalidOperationException("Reader must be at the IN token.");
            }
            Delegate?.OnParseForLoopHeader(reader.Previous, reader.Current);
            reader.Read();

            var sourceValue = ParseExpressionUntil(reader, t => t.Type == TokenType.Do || t.Type == TokenType.Colon || t.Type == TokenType.OpeningCurlyBrace);
            var node = new ForEachStatementNode {
                IteratorName = iteratorName,
                SetExpression = sourceValue,
            };
            Delegate?.OnAfterParseForLoopSource(reader.Current, node);
            var singles = reader.CurrentIs(TokenType.Colon);
            var usesCurlySyntax = reader.CurrentIs(TokenType.OpeningCurlyBrace);
            if (reader.CurrentIs(TokenType.Do) || usesCurlySyntax) Delegate?.OnBeforeParseDoBlock(reader.Current);
            reader.Read();
            if (singles)
            {
                node.Body = new List<StatementNode> { ParseStatement(reader) };
            }
            else
            {
                node.Body = ParseStatements(reader, t => t.Type == TokenType.Done || (usesCurlySyntax && t.Type == TokenType.ClosingCurlyBrace)).ToList();
            }            
            // The Delegate hears about the end of the do block only when the reader is on its
            // closing token, which is not the case after a single-statement body.
            if (reader.CurrentIs(TokenType.Done) || (usesCurlySyntax && reader.CurrentIs(TokenType.ClosingCurlyBrace)))
            {
                Delegate?.OnAfterParseDoBlock(node.Body, reader.Current);
            }
            Delegate?.OnAfterParseForLoop(node);
            return node;
        }

        /// <summary>
        /// Handles both SET x = expr; and x = expr;. OnBeforeParseSetStatement gets null when SET
        /// is absent, the value ends at the semicolon, and a function value is named after the
        /// variable as in ParseDeclarationStatement.
        /// </summary>
        private AssignmentStatementNode ParseAssignmentStatement(TokenReader reader)
        {
            var setToken = reader.CurrentIs(TokenType.Set) ? reader.Current : null;
            Delegate?.OnBeforeParseSetStatement(setToken);
            if (setToken != null) reader.Read();

            reader.SuppressingKeywords(statementOpeners);
            if (!reader.CurrentIs(TokenType.Symbol))
            {
                throw new SyntaxException("Expected a symbol", reader.Current);
            }
            var name = reader.ExtractCurrent();
            reader.Read();

            if (!reader.CurrentIs(TokenType.Equals))
            {
                throw new SyntaxException("Expected '='", reader.Current);
            }
            Delegate?.OnBeforeParseAssignment(reader.Previous, reader.Current, name, false);
            reader.Read();

            var expressionNode = ParseExpressionUntil(reader, t => t.Type == TokenType.Semicolon);
            var node = new AssignmentStatementNode {
                VariableName = name,
                Expression = expressionNode,
            };
            if (expressionNode.HasSingleChild<FunctionDeclarationNode>())
            {
                expressionNode.GetSingleChild<FunctionDeclarationNode>().Name = name;
            }
            Delegate?.OnAfterParseSetStatement(node, setToken, reader.Current);
            return node;
        }

        /// <summary>
        /// The expression must end with a semicolon; ParseStatement then requires it to be a single
        /// function call.
        /// </summary>
        private ExpressionStatementNode ParseExpressionStatement(TokenReader reader)
        {
            reader.SuppressingKeywords(statementOpeners);
            return new ExpressionStatementNode(ParseExpressionUntil(reader, t => t.Type == TokenType.Semicolon));
        }

        /// <summary>
        /// CALL must be followed by exactly one function call ending at a semicolon; any other
        /// expression, however valid, is rejected.
        /// </summary>
        private CallNode ParseCallStatement(TokenReader reader)
        {
            if (!reader.CurrentIs(TokenType.Call))
            {
                throw new InvalidOperationException("Reader must be at the CALL token.");
            }
            Delegate?.OnBeforeParseCallStatement(reader.Current);
            reader.Read();

            reader.SuppressingKeywords(statementOpeners);
            var expressionNode = ParseExpressionUntil(reader, t => t.Type == TokenType.Semicolon);

            if (!expressionNode.HasSingleChild<FunctionCallNode>())
            {
                throw new SyntaxException("The EXEC keyword can only be used with function calls.");
            }

            var statement = new CallNode {
                FunctionCall = expressionNode.ChildNodes.First() as FunctionCallNode
            };
            Delegate?.OnAfterParseCallStatement(statement);
            return statement;
        }

        /// <summary>
        /// Parses ERROR expression; and leaves the reader on the semicolon.
        /// </summary>
        private ErrorStatementNode ParseErrorStatement(TokenReader reader)
        {
            if (!reader.CurrentIs(TokenType.Error))
            {
                throw new InvalidOperationException("Reader must be at the error token.");
            }
            Delegate?.OnBeforeParseErrorStatement(reader.Current);
            reader.SuppressingKeywords(statementOpeners);
            reader.Read();

            var expressionNode = ParseExpressionUntil(reader, t => t.Type == TokenType.Semicolon);
            var statement = new ErrorStatementNode {
                ErrorExpression = expressionNode,
            };
            Delegate?.OnAfterParseErrorStatement(statement);
            return statement;
        }

        /// <summary>
        /// A value is required: for return; the expression parse reaches ParseNextExpressionNode on
        /// the semicolon, which throws as an unexpected token, and the statement list turns that
        /// into an error node.
        /// </summary>
        private ReturnStatementNode ParseReturnStatement(TokenReader reader)
        {
            if (!reader.CurrentIs(TokenType.Return))
            {
                throw new InvalidOperationException("Reader must be at the RETURN token.");
            }

            Delegate?.OnBeforeParseReturnStatement(reader.Current);
            var returnToken = reader.Current;
            reader.Read();

            reader.SuppressingKeywords(statementOpeners);
            var result = new ReturnStatementNode {
                ReturnValue = ParseExpressionUntil(reader, t => t.Type == TokenType.Semicolon)
            };
            Delegate?.OnAfterParseReturnStatement(result, returnToken, reader.Current);
            return result;
        }

        /// <summary>
        /// Parses IF with three body styles, chosen per branch by the token after the condition:
        /// THEN statements up to ELSEIF, ELSE or END; : one statement; or { statements }.
        /// Conditions end at THEN, : or {, ELSEIF branches repeat the pattern, and an optional ELSE
        /// takes :, { or a plain statement list up to END. The reader is left on END, on } or on a
        /// single statement's last token.
        /// </summary>
        private ConditionalBlockNode ParseConditionalBlock(TokenReader reader)
        {
            if (!reader.CurrentIs(TokenType.If))
            {
                throw new InvalidOperationException("Reader must be at the IF token.");
            }

            Delegate?.OnBeforeParseConditionalBlock(reader.Current);

            IEnumerable<StatementNode> then = null;

            reader.Read();
            reader.SuppressingKeywords(statementOpeners);
            var block = new ConditionalBlockNode();
            var expression = ParseExpressionUntil(reader, t => t.Type == TokenType.Then || t.Type == TokenType.Colon || t.Type == TokenType.OpeningCurlyBrace);
            Delegate?.OnAfterParseIfCondition(reader.Current);

            var singles = reader.CurrentIs(TokenType.Colon);
            var usesCurlySyntax = reader.CurrentIs(TokenType.OpeningCurlyBrace);

            // This Read moves past THEN, : or { so the body starts on its first token.
            reader.Read();
            if (singles)
            {
                then = Yield(ParseStatement(reader));
            }
            else
            {
                then = ParseStatements(reader, t => t.Type == TokenType.Else ||
                                                    t.Type == TokenType.ElseIf ||
                                                    t.Type == TokenType.End ||
                                                    usesCurlySyntax && t.Type == TokenType.ClosingCurlyBrace);
            }
            block.If = new IfNode {
                Expression = expression,
                Then = then.ToList(),
            };
            if (singles && reader.CurrentIs(TokenType.Semicolon) && (reader.NextIs(TokenType.ElseIf) || reader.NextIs(TokenType.Else)))
            {
                // Avoid having to write double semicolon when there's an else clause after a single-line then clause.
                reader.Read();
            }
            else if (usesCurlySyntax && reader.CurrentIs(TokenType.ClosingCurlyBrace) && (reader.NextIs(TokenType.ElseIf) || reader.NextIs(TokenType.Else)))
            {
                // Step past the closing brace when an else clause follows.
                reader.Read();
            }

            // ELSEIF clauses are collected in order, each with its own condition and body style;
            // usesCurlySyntax is reset per clause so a brace-style earlier branch does not change
            // how this one ends.
            while (reader.CurrentIs(TokenType.ElseIf))
            {
                usesCurlySyntax = false;
                Delegate?.OnBeforeParseElseIfClause(reader.Current);
                reader.Read();
                expression = ParseExpressionUntil(reader, t => t.Type == TokenType.Then || t.Type == TokenType.Colon || t.Type == TokenType.OpeningCurlyBrace);
                Delegate?.OnAfterParseElseIfCondition(reader.Current);

                singles = reader.CurrentIs(TokenType.Colon);
                usesCurlySyntax = reader.CurrentIs(TokenType.OpeningCurlyBrace);

                reader.Read();
                if (singles)
                {
                    then = Yield(ParseStatement(reader));
                }
                else
                {
                    then = ParseStatements(reader, t => t.Type == TokenType.Else ||
                                                        t.Type == TokenType.ElseIf ||
                                                        t.Type == TokenType.End ||
                                                        usesCurlySyntax && t.Type == TokenType.ClosingCurlyBrace);
                }

                block.ElseIf.Add(new ElseIfNode {
                    Expression = expression,
                    Then = then.ToList(),
                });

                if (singles && reader.CurrentIs(TokenType.Semicolon) && (reader.NextIs(TokenType.ElseIf) || reader.NextIs(TokenType.Else)))
                {
                    // Avoid having to write double semicolon when there's a further else clause after a single-line then clause.
                    reader.Read();
                }
                else if (usesCurlySyntax && reader.CurrentIs(TokenType.ClosingCurlyBrace) && (reader.NextIs(TokenType.ElseIf) || reader.NextIs(TokenType.Else)))
                {
                    // Step past the closing brace when a further else clause follows.
                    reader.Read();
                }
            }

            // The ELSE body picks its style from the token after ELSE: : gives one statement, {
            // gives statements up to } or END, and anything else gives statements up to END.
            if (reader.CurrentIs(TokenType.Else))
            {
                usesCurlySyntax = false;
                Delegate?.OnParseElseClause(reader.Current);
                reader.Read();
                if (reader.CurrentIs(TokenType.Colon))
                {
                    singles = true;
                    reader.Read();
                }
                else if (reader.CurrentIs(TokenType.OpeningCurlyBrace))
                {
                    singles = false;
                    usesCurlySyntax = true;
                    reader.Read();
                }
                else
                {
                    singles = false;
                }
                if (singles)
                {
                    then = Yield(ParseStatement(reader));
                }
                else
                {
                    then = ParseStatements(reader, t => t.Type == TokenType.End || (usesCurlySyntax && t.Type == TokenType.ClosingCurlyBrace));
                }
                block.Else = new ElseNode {
                    Then = then.ToList()
                };
            }

            Delegate?.OnAfterParseConditionalBlock(reader.Current, block);
            return block;
        }
    }
}
