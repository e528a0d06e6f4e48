/*
 * Parses one expression or a whole program once, inside the constructor, and records highlight
 * ranges, error ranges and autocomplete lists for a design-time editor. The parser calls back into
 * the delegate methods as it meets each construct. Those callbacks append HighlightRange entries
 * and push or pop Context objects on a stack. This lets the scope used for name checks and
 * completion follow calls, lambdas, where, except-where and map clauses, function declarations, do
 * blocks and loops. A thrown parse exception becomes one error range, and the highlight list is
 * then sorted by offset, so the public properties only make sense after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Scripting.Compilation;
using static ElbeRix.Workflow.Scripting.Compilation.Tokenizer;
using ElbeRix.Workflow.Variables;
using ElbeRix.Workflow.Scripting.Compilation.Nodes.Program;
using ElbeRix.Workflow.Scripting.Compilation.Nodes;
using Nodes = ElbeRix.Workflow.Scripting.Compilation.Nodes;
using ElbeRix.Common;

namespace ElbeRix.Workflow.Scripting.Designtime
{
    /// <summary>
    /// All analysis runs in the constructor. Afterwards the instance is only read through its
    /// properties, and the delegate methods are meant to be called by the parser during that one
    /// parse.
    /// </summary>
    class InternalExpressionCodeSensor : IExpressionParserDelegate
    {
        /// <summary>
        /// Appended in callback order, with comment tokens first. The finally block replaces it
        /// with a copy sorted by Start.
        /// </summary>
        private List<HighlightRange> colorRanges = new List<HighlightRange>();
        /// <summary>
        /// Holds at most one range for a thrown exception, plus one for each error the parser
        /// reports through OnDodgedParserError.
        /// </summary>
        private List<ErrorRange> errorRanges = new List<ErrorRange>();
        /// <summary>
        /// Before-callbacks push a context and the matching After-callbacks pop it, so the pushes
        /// and pops must stay paired. In full-program mode one StatementListContext sits at the
        /// bottom and is never popped here.
        /// </summary>
        private Stack<Context> stack = new Stack<Context>();
        /// <summary>
        /// Kept so that function parameter names can be cut out of the source by token offsets.
        /// </summary>
        private string expression;
        private bool fullProgram;
        /// <summary>
        /// Root scope. It is either the whole variable space or a row scope over the given record
        /// set, and CurrentScope falls back to it when the stack is empty.
        /// </summary>
        private IDesigntimeExpressionScope scope;
        /// <summary>
        /// The adapter and library are passed, together with the current scope, to every
        /// design-time Evaluate call in this class.
        /// </summary>
        private WorkflowVariableLiteralAdapter adapter;
        private DesigntimeFunctions library;

        /// <summary>
        /// Throws ArgumentNullException for a null expression or variable space. Throws
        /// ArgumentException when a scope variable is given that the variable space cannot resolve.
        /// </summary>
        public InternalExpressionCodeSensor(string expression, WorkflowVariableCollection variableSpace, VariableUsage scopeVariable, bool fullProgram)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            if (variableSpace == null)
                throw new ArgumentNullException("variableSpace");

            this.expression = expression;
            this.fullProgram = fullProgram;

            // Checked before any tokenizing, so an unresolvable scope variable fails fast and
            // never reaches the parse error handling.
            if (scopeVariable != null && !variableSpace.CanResolve(scopeVariable))
                throw new ArgumentException("The given scope variable does not exist as a record set in the variable space");

            // The tokens are materialized into a list because they are walked twice: once here for
            // comments and once by the reader during parsing.
            List<Token> tokens = new Tokenizer().Tokenize(expression).ToList();

            TokenReader reader = new TokenReader(expression, tokens);

            // No delegate callback in this class handles comments, so comment tokens are
            // highlighted straight from the token list before parsing starts.
            foreach (Token token in tokens.Where(token => token.Type == TokenType.InLineComment))
                colorRanges.Add(new HighlightRange(token.Start, token.Length, HighlightRange.RangeType.Comment));

            // Without a scope variable, names resolve against the whole variable space. With one,
            // the root is a row scope built from that record set together with a variable-space
            // scope.
            if (scopeVariable == null)
                scope = new WorkflowVariableScope(variableSpace);
            else scope = new RecordSetVariableRowScope(variableSpace.Resolve<RecordSetVariable>(scopeVariable), new WorkflowVariableScope(variableSpace));

            // Only full programs get a top-level statement list. That gives top-level let
            // declarations and loop iterators a StatementListScope to go into, while in expression
            // mode CurrentStatementListScope stays null.
            if (fullProgram)
                stack.Push(new StatementListContext { Scope = new StatementListScope(scope) });

            adapter = new WorkflowVariableLiteralAdapter();
            library = new DesigntimeFunctions(adapter, scope);

            // Setting Delegate to this instance is what routes every parse event to the callbacks
            // below.
            ExpressionParser parser = new ExpressionParser { Delegate = this };

            // Any exception ends the parse, including one escaping a callback that has no try
            // block. Ranges gathered before the throw are kept.
            try
            {
                if (fullProgram)
                    parser.CompileProgram(reader);
                else parser.CompileExpression(reader);
            }
            catch (Exception x)
            {
                // The error position is chosen in order: the SyntaxException's token, else from
                // the end of the last range appended to the end of the text, else the whole text.
                // Example: a text of length 20 whose last appended range starts at 10 with length
                // 3 gives an error from 13 with length 7.
                int start = 0, length = 0;

                if (x is SyntaxException && (x as SyntaxException).Token != null)
                {
                    start = (x as SyntaxException).Token.Start;
                    length = (x as SyntaxException).Token.Length;
                }

                else if (colorRanges.Any())
                {
                    // The list is not yet sorted here, so Last is the range appended most
                    // recently, not the one furthest into the text.
                    var last = colorRanges.Last<HighlightRange>();
                    start = last.Start + last.Length;
                    length = expression.Length - start;
                }

                else
                {
                    start = 0;
                    length = expression.Length;
                }

                // A length of zero or less happens, for instance, when the last range already
                // reaches the end of the text. In that case the error covers the whole expression
                // instead.
                if (length > 0)
                    errorRanges.Add(new ErrorRange(start, length, x.Message));

                else errorRanges.Add(new ErrorRange(0, expression.Length, x.Message));
            }

            finally
            {
                // Sorting runs on success and on failure. Ranges are appended out of text order,
                // for example comments first. OrderBy is stable, so ranges with the same Start
                // keep their insertion order.
                colorRanges = colorRanges.OrderBy(range => range.Start).ToList();
            }
        }

        /// <summary>
        /// Offered after a function declaration's lambda sign. Because this is an iterator, its
        /// body runs only when the list is enumerated, so CurrentScope is read from the stack as it
        /// stands at that time.
        /// </summary>
        public IEnumerable<AutoCompleteItem> DoKeywordAndCurrentScopeAutocompleteItems
        {
            get
            {
                yield return AutoCompleteItem.CreateKeywordItem("do");

                foreach (var item in CurrentScopeAutocompleteItems)
                    yield return item;
            }
        }

        /// <summary>
        /// Offered after an assignment's equals sign. It is an iterator like the property above, so
        /// the scope is read when the list is enumerated.
        /// </summary>
        public IEnumerable<AutoCompleteItem> FunctionKeywordAndCurrentScopeAutocompleteItems
        {
            get
            {
                yield return AutoCompleteItem.CreateKeywordItem("function");

                foreach (var item in CurrentScopeAutocompleteItems)
                    yield return item;
            }
        }

        /// <summary>
        /// Same shape as the two properties above, with let, set and return placed before the scope
        /// items.
        /// </summary>
        public IEnumerable<AutoCompleteItem> StatementKeywordsAndCurrentScopeAutocompleteItems
        {
            get
            {
                yield return AutoCompleteItem.CreateKeywordItem("let");
                yield return AutoCompleteItem.CreateKeywordItem("set");
                yield return AutoCompleteItem.CreateKeywordItem("return");

                foreach (var item in CurrentScopeAutocompleteItems)
                    yield return item;
            }
        }

        /// <summary>
        /// CurrentScope is read when this property is accessed. The function names that follow are
        /// produced lazily from the library.
        /// </summary>
        public IEnumerable<AutoCompleteItem> CurrentScopeAutocompleteItems
        {
            get
            {
                return CurrentScope.AutocompleteItems.Concat(GetFunctionAutoCompleteItems(library));
            }
        }

        /// <summary>
        /// Puts items of the given type first, then every other scope item, then the functions. The
        /// two filters split on Type, so each scope item appears in only one of the two groups.
        /// </summary>
        public IEnumerable<AutoCompleteItem> CurrentScopeAutocompleteItemsByPriority(AutoCompleteItem.AutoCompleteItemType prioritizedType)
        {
            IEnumerable<AutoCompleteItem> prioritized = CurrentScope.AutocompleteItems.Where(t => t.Type == prioritizedType);
            IEnumerable<AutoCompleteItem> other = CurrentScope.AutocompleteItems.Where(t => t.Type != prioritizedType);

            return prioritized.Concat(other).Concat(GetFunctionAutoCompleteItems(library));
        }

        /// <summary>
        /// Lists only the library's non-deprecated function names, sorted with the default string
        /// comparer.
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetFunctionAutoCompleteItems(DesigntimeFunctions functions)
        {
            foreach (string functionName in functions.NonDeprecatedFunctions.OrderBy(f => f))
                yield return AutoCompleteItem.CreateFunctionItem(functionName);
        }

        /// <summary>
        /// Returns the live list. It is complete once the constructor has returned.
        /// </summary>
        public IEnumerable<ErrorRange> ErrorRanges
        {
            get { return errorRanges; }
        }

        /// <summary>
        /// After construction this is the sorted list set up in the finally block.
        /// </summary>
        public IEnumerable<HighlightRange> HighlightRanges
        {
            get { return colorRanges; }
        }

        /// <summary>
        /// Uses the root scope field rather than CurrentScope, so the result does not depend on
        /// what is left on the stack. The let and return keywords are added only in full-program
        /// mode.
        /// </summary>
        public IEnumerable<AutoCompleteItem> AutoCompleteItemsAtBOF
        {
            get
            {
                if (fullProgram)
                {
                    yield return AutoCompleteItem.CreateKeywordItem("let");
                    yield return AutoCompleteItem.CreateKeywordItem("return");
                }

                foreach (var item in scope.AutocompleteItems)
                    yield return item;

                foreach (var item in GetFunctionAutoCompleteItems(library))
                    yield return item;
            }
        }

        #region IExpressionParserDelegate Members

        /// <summary>
        /// Uses the scope of the innermost context, or the root scope when nothing has been pushed,
        /// which is how expression mode starts.
        /// </summary>
        private IDesigntimeExpressionScope CurrentScope
        {
            get
            {
                return stack.Any() ? stack.Peek().Scope : scope;
            }
        }

        /// <summary>
        /// Stack enumeration runs from top to bottom, so this returns the innermost statement
        /// list context. It is null when no statement list is open, which is always the case in
        /// expression mode.
        /// </summary>
        private StatementListScope CurrentStatementListScope
        {
            get
            {
                return stack.FirstOrDefault(s => s is StatementListContext).Return(s => (s as StatementListContext).Scope as StatementListScope, null);
            }
        }

        /// <summary>
        /// Every context carries the scope used for names inside the construct that pushed it.
        /// </summary>
        private abstract class Context
        {
            public IDesigntimeExpressionScope Scope { get; set; }
        }

        private class StatementListContext : Context { }
        /// <summary>
        /// Pushed for a function call. It keeps the function name and node so that a lambda
        /// argument can be traced back to the call.
        /// </summary>
        private class FunctionContext : Context
        {
            public string FunctionName { get; set; }
            public FunctionNode Node { get; set; }
            public int ParameterIndexCounter { get; set; }
        }
        /// <summary>
        /// OnBeforeParseLambdaExpression looks for this context directly above a FunctionContext
        /// before it asks the library for a lambda parameter scope.
        /// </summary>
        private class FunctionParameterContext : Context
        {
            public int ParameterIndex { get; set; }
        }
        /// <summary>
        /// Pushed by lambdas and by the where, except-where and map-as clauses. Each of these may
        /// narrow the scope, to row or record members for example.
        /// </summary>
        private class LambdaContext : Context { }

        /// <summary>
        /// A bare name counts as valid if it is either a variable in the current scope or a library
        /// function name.
        /// </summary>
        public void OnParseVariable(Token variable, SymbolNode node)
        {
            bool valid = CurrentScope.HasVariable(node.SymbolName) || library.HasFunction(node.SymbolName);
            colorRanges.Add(new HighlightRange(variable.Start, variable.Length, valid ? HighlightRange.RangeType.OkVariable : HighlightRange.RangeType.ErrorVariable));
        }

        public void OnParseStringLiteral(Token literal, StringLiteralNode node)
        {
            colorRanges.Add(new HighlightRange(literal.Start, literal.Length, HighlightRange.RangeType.Literal));
        }

        public void OnParseNumericLiteral(Token literal, NumericLiteralNode node)
        {
            colorRanges.Add(new HighlightRange(literal.Start, literal.Length, HighlightRange.RangeType.Literal));
        }

        /// <summary>
        /// Operators carry completion items because an operand follows them.
        /// </summary>
        public void OnParseUnaryOperator(Token op, OperatorNode node)
        {
            colorRanges.Add(new HighlightRange(op.Start, op.Length, HighlightRange.RangeType.Operator, CurrentScopeAutocompleteItems));
        }

        public void OnParseBinaryOperator(Token token, OperatorNode node)
        {
            colorRanges.Add(new HighlightRange(token.Start, token.Length, HighlightRange.RangeType.Operator, CurrentScopeAutocompleteItems));
        }

        /// <summary>
        /// Only the opening parenthesis offers completion, since an expression starts after it and
        /// nothing new starts after the closing one.
        /// </summary>
        public void OnBeforeParseParanthesizedExpression(Token openingParanthesis)
        {
            colorRanges.Add(new HighlightRange(openingParanthesis.Start, openingParanthesis.Length, HighlightRange.RangeType.Paranthesis, CurrentScopeAutocompleteItems));
        }

        public void OnAfterParseParanthesizedExpression(Token closingParanthesis, ParanthesizedExpressionNode node)
        {
            colorRanges.Add(new HighlightRange(closingParanthesis.Start, closingParanthesis.Length, HighlightRange.RangeType.Paranthesis));
        }

        /// <summary>
        /// Tries to evaluate the left operand at design time. If it yields a record or record set
        /// variable, that variable's members are offered after the dot.
        /// </summary>
        public void OnBeforeParseDot(Token dot, OperandNode lvalue)
        {
            HighlightRange range = new HighlightRange(dot.Start, dot.Length, HighlightRange.RangeType.Dot);

            if (lvalue != null)
            {
                // Any failure while evaluating is swallowed. The dot is then still highlighted,
                // just without member suggestions.
                try
                {
                    WorkflowVariableValue value = lvalue.Evaluate(CurrentScope, library, adapter) as WorkflowVariableValue;
                    WorkflowVariable variable = value.With(v => v.Variable);

                    if (variable is RecordVariable)
                        range.AutoCompleteItemsAfter = (variable as RecordVariable).Members.Values.Select(v => AutoCompleteItem.CreateVariableItem(v));

                    else if (variable is RecordSetVariable)
                        range.AutoCompleteItemsAfter = (variable as RecordSetVariable).Members.Values.Select(v => AutoCompleteItem.CreateVariableItem(v));
                }
                catch { }
            }

            colorRanges.Add(range);
        }

        /// <summary>
        /// Unlike OnBeforeParseDot, this evaluation has no try block. A throw here reaches the
        /// constructor's catch and becomes the error range.
        /// </summary>
        public void OnAfterParseDot(Token symbolNameToken, OperandNode lvalue, DotAccessorNode node)
        {
            WorkflowVariableValue value = lvalue.Evaluate(CurrentScope, library, adapter) as WorkflowVariableValue;
            WorkflowVariable variable = value.With(v => v.Variable);

            // Valid only when the operand is a ComplexVariable that has a member with exactly this
            // name. Example: a record with members A and B followed by .C is marked ErrorVariable.
            bool valid = variable != null && variable is ComplexVariable && (variable as ComplexVariable).Members.ContainsKey(node.MemberName);

            colorRanges.Add(new HighlightRange(symbolNameToken.Start, symbolNameToken.Length, valid ? HighlightRange.RangeType.OkVariable : HighlightRange.RangeType.ErrorVariable));
        }

        /// <summary>
        /// The call's context copies the enclosing scope, so arguments resolve the same names as
        /// code outside the call. OnAfterParseFunction pops it.
        /// </summary>
        public void OnBeforeParseFunction(Token functionName, Token openingParanthesis, FunctionNode node)
        {
            stack.Push(new FunctionContext
            {
                FunctionName = node.FunctionName,
                ParameterIndexCounter = 0,
                Node = node,
                Scope = CurrentScope
            });

            bool valid = library.HasFunction(node.FunctionName);
            // An unknown function name is still highlighted, only with the error function style.
            // It does not stop the parse.
            colorRanges.Add(new HighlightRange(functionName.Start, functionName.Length, valid ? HighlightRange.RangeType.OkFunction : HighlightRange.RangeType.ErrorFunction));
            colorRanges.Add(new HighlightRange(openingParanthesis.Start, openingParanthesis.Length, HighlightRange.RangeType.Paranthesis, CurrentScopeAutocompleteItems));
        }

        public void OnAfterParseFunction(Token closingParanthesis, FunctionNode node)
        {
            colorRanges.Add(new HighlightRange(closingParanthesis.Start, closingParanthesis.Length, HighlightRange.RangeType.Paranthesis));
            // Pops the FunctionContext pushed by OnBeforeParseFunction. This relies on the parser
            // calling the two methods in pairs.
            stack.Pop();
        }

        public void OnBeforeParseFunctionParameter(Token firstToken)
        {
        }

        public void OnAfterParseFunctionParameter(Token terminatorToken, ExpressionNode node)
        {
        }

        /// <summary>
        /// Record literal braces use the same Paranthesis highlight type as parentheses.
        /// </summary>
        public void OnBeforeParseRecordLiteral(Token openingBrace, RecordLiteralNode node)
        {
            colorRanges.Add(new HighlightRange(openingBrace.Start, openingBrace.Length, HighlightRange.RangeType.Paranthesis));
        }

        public void OnAfterParseRecordLiteral(Token closingBrace, RecordLiteralNode node)
        {
            colorRanges.Add(new HighlightRange(closingBrace.Start, closingBrace.Length, HighlightRange.RangeType.Paranthesis));
        }

        public void OnBeforeParseExplicitlyNamedRecordField(Token fieldName, Token comma)
        {
            // The range runs from the start of the field name to the end of the token passed as
            // comma, covering both tokens and anything between them. Example: a name starting at 5
            // and a comma ending at 9 give length 4.
            colorRanges.Add(new HighlightRange(fieldName.Start, comma.End - fieldName.Start, HighlightRange.RangeType.RecordField, CurrentScopeAutocompleteItems));
        }

        public void OnBeforeParseImplicitlyNamedRecordField(Token variable, SymbolNode node)
        {
            // Unlike OnParseVariable, only variables are accepted here and library function names
            // are not.
            bool valid = CurrentScope.HasVariable(node.SymbolName);
            colorRanges.Add(new HighlightRange(variable.Start, variable.Length, valid ? HighlightRange.RangeType.OkVariable : HighlightRange.RangeType.ErrorVariable));
        }

        public void OnAfterParseRecordField(Token terminatorToken, ExpressionNode node)
        {
            // The terminator may be something other than a comma. Only commas are highlighted
            // here, and closing braces are left to OnAfterParseRecordLiteral.
            if (terminatorToken.Type == TokenType.Comma)
                colorRanges.Add(new HighlightRange(terminatorToken.Start, terminatorToken.Length, HighlightRange.RangeType.Comma));
        }

        public void OnBeforeParseLambdaExpression(Token openingCurlyBrace)
        {
            // Defaults to the enclosing scope. That scope is kept whenever the lambda is not
            // directly an argument of a call, or when the lookup below fails.
            LambdaContext context = new LambdaContext { Scope = CurrentScope };

            HighlightRange range = new HighlightRange(openingCurlyBrace.Start, openingCurlyBrace.Length, HighlightRange.RangeType.Paranthesis);

            // try to see if we're a lambda for a higher order function. We do that by tracing the
            // lambda parameter back to its higher order function, if any.
            if (stack.Count > 1 && stack.Peek() is FunctionParameterContext && stack.Skip(1).First() is FunctionContext)
            {
                try
                {
                    FunctionParameterContext parameterContext = stack.Peek() as FunctionParameterContext;
                    FunctionContext functionContext = stack.Skip(1).First() as FunctionContext;

                    // Every argument node of the call is evaluated in the current scope and handed
                    // to the library with the function name and parameter index. Any throw here
                    // leaves the lambda with the enclosing scope.
                    context.Scope = library.GetLambdaExpressionParameterScope(functionContext.FunctionName, parameterContext.ParameterIndex, functionContext.Node.ParameterNodes.Select(p => p.Evaluate(CurrentScope, library, adapter)));
                }
                catch { }
            }

            // Pushed before the completion items are read, so the suggestions after the brace come
            // from the lambda's own scope.
            stack.Push(context);

            range.AutoCompleteItemsAfter = CurrentScopeAutocompleteItems;
            colorRanges.Add(range);
        }

        public void OnAfterParseLambdaExpression(Token closingCurlyBrace, LambdaExpressionNode node)
        {
            colorRanges.Add(new HighlightRange(closingCurlyBrace.Start, closingCurlyBrace.Length, HighlightRange.RangeType.Paranthesis));
            // Pops the LambdaContext pushed by OnBeforeParseLambdaExpression.
            stack.Pop();
        }

        public void OnBeforeParseWhereExpression(Token whereKeyword, ExpressionNode sourceExpressionNode)
        {
            // The scope stays the enclosing one unless the source evaluates to a record set
            // variable. In that case the rows of that set become visible on top of the current
            // scope.
            LambdaContext context = new LambdaContext { Scope = CurrentScope };
            HighlightRange whereRange = new HighlightRange(whereKeyword.Start, whereKeyword.Length, HighlightRange.RangeType.AlphaKeyword);

            // try to see if we're evaluating a row set
            try
            {
                WorkflowVariableValue variableValue = sourceExpressionNode.Evaluate(CurrentScope, library, adapter) as WorkflowVariableValue;
                if (variableValue != null && variableValue.Variable is RecordSetVariable)
                {
                    RecordSetVariable rowSet = variableValue.Variable as RecordSetVariable;
                    context.Scope = new RecordSetVariableRowScope(rowSet, CurrentScope);
                }
            }
            catch
            {
            }

            // Pushing before reading completion makes the suggestions after where include the row
            // fields.
            stack.Push(context);

            whereRange.AutoCompleteItemsAfter = CurrentScopeAutocompleteItems;
            colorRanges.Add(whereRange);
        }

        public void OnAfterParseWhereExpression(WhereNode node)
        {
            // Pops the context pushed by OnBeforeParseWhereExpression.
            stack.Pop();
        }

        public void OnBeforeParseCaseExpression(Token caseToken)
        {
            // The case keyword, each when, then and else, and the end token all offer the current
            // scope's completion.
            colorRanges.Add(new HighlightRange(caseToken.Start, caseToken.Length, HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems));
        }

        public void OnAfterParseCaseExpression(Token endToken, CaseNode node)
        {
            colorRanges.Add(new HighlightRange(endToken.Start, endToken.Length, HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems));
        }

        public void OnBeforeParseWhenClause(Token whenKeyword)
        {
            colorRanges.Add(new HighlightRange(whenKeyword.Start, whenKeyword.Length, HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems));
        }

        public void OnAfterParseWhenClause(ExpressionNode whenExpression)
        {
        }

        public void OnBeforeParseThenClause(Token thenKeyword)
        {
            colorRanges.Add(new HighlightRange(thenKeyword.Start, thenKeyword.Length, HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems));
        }

        public void OnAfterParseThenClause(ExpressionNode resultExpressionNode)
        {
        }

        public void OnBeforeParseElseClause(Token elseToken)
        {
            colorRanges.Add(new HighlightRange(elseToken.Start, elseToken.Length, HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems));
        }

        public void OnAfterParseElseClause(ExpressionNode resultExpressionNode)
        {
        }

        public void OnBeforeParseExceptExpression(Token exceptKeyword, ExpressionNode sourceExpressionNode)
        {
            // A plain except clause pushes no context, so names after it resolve in the enclosing
            // scope.
            HighlightRange exceptRange = new HighlightRange(exceptKeyword.Start, exceptKeyword.Length, HighlightRange.RangeType.AlphaKeyword);
            exceptRange.AutoCompleteItemsAfter = CurrentScopeAutocompleteItems;
            colorRanges.Add(exceptRange);
        }

        public void OnAfterParseExceptExpression(ExceptNode node)
        {
        }

        /// <summary>
        /// This pushes a context like the where clause does, and OnAfterParseExceptWhereExpression
        /// pops it.
        /// </summary>
        public void OnBeforeParseExceptWhereExpression(Token exceptKeyword, Token whereKeyword, ExpressionNode sourceExpressionNode)
        {
            // The except and where keywords get separate ranges, and only the where range carries
            // completion items.
            colorRanges.Add(new HighlightRange(exceptKeyword.Start, exceptKeyword.Length, HighlightRange.RangeType.AlphaKeyword));
            LambdaContext context = new LambdaContext { Scope = CurrentScope };
            HighlightRange whereRange = new HighlightRange(whereKeyword.Start, whereKeyword.Length, HighlightRange.RangeType.AlphaKeyword);

            // try to see if we're evaluating a row set
            try
            {
                WorkflowVariableValue variableValue = sourceExpressionNode.Evaluate(CurrentScope, library, adapter) as WorkflowVariableValue;
                if (variableValue != null && variableValue.Variable is RecordSetVariable)
                {
                    RecordSetVariable rowSet = variableValue.Variable as RecordSetVariable;
                    context.Scope = new RecordSetVariableRowScope(rowSet, CurrentScope);
                }
            }
            catch
            {
            }

            stack.Push(context);

            whereRange.AutoCompleteItemsAfter = CurrentScopeAutocompleteItems;
            colorRanges.Add(whereRange);
        }

        public void OnAfterParseExceptWhereExpression(ExceptWhereNode node)
        {
            stack.Pop();
        }

        public void OnParseNextTupleField(Token comma)
        {
            // Each comma between tuple fields offers completion, since another field expression
            // follows it.
            colorRanges.Add(new HighlightRange(comma.Start, comma.Length, HighlightRange.RangeType.Comma, CurrentScopeAutocompleteItems));
        }

        public void OnBeforeParseMapExpression(Token mapKeyword)
        {
            // Record set items are listed before other scope items and functions.
            colorRanges.Add(new HighlightRange(mapKeyword.Start, mapKeyword.Length, HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItemsByPriority(AutoCompleteItem.AutoCompleteItemType.RecordSet)));
        }

        public void OnParseMapAsExpression(ExpressionNode sourceExpressionNode, Token asKeyword)
        {
            // A record set source gives a row scope and a record source gives a scope over that
            // record's members. Anything else, or a failed evaluation, keeps the enclosing scope.
            // OnAfterParseMapExpression pops this context.
            LambdaContext context = new LambdaContext { Scope = CurrentScope };
            HighlightRange exceptRange = new HighlightRange(asKeyword.Start, asKeyword.Length, HighlightRange.RangeType.AlphaKeyword);

            // try to see if we're evaluating a row set
            try
            {
                WorkflowVariableValue variableValue = sourceExpressionNode.Evaluate(CurrentScope, library, adapter) as WorkflowVariableValue;
                if (variableValue != null && variableValue.Variable is RecordSetVariable)
                {
                    RecordSetVariable rowSet = variableValue.Variable as RecordSetVariable;
                    context.Scope = new RecordSetVariableRowScope(rowSet, CurrentScope);
                }
                else if (variableValue != null && variableValue.Variable is RecordVariable)
                {
                    RecordVariable record = variableValue.Variable as RecordVariable;
                    context.Scope = new RecordVariableScope(record, CurrentScope);
                }
            }
            catch
            {
            }

            stack.Push(context);

            exceptRange.AutoCompleteItemsAfter = CurrentScopeAutocompleteItems;
            // The variable named exceptRange holds the range for the as keyword here.
            colorRanges.Add(exceptRange);
        }

        public void OnAfterParseMapExpression(Nodes.MapNode node)
        {
            stack.Pop();
        }

        public void OnBeforeParseStatement(Token firstToken)
        {
        }

        public void OnAfterParseStatement(Token terminator)
        {
        }

        public void OnBeforeParseLetStatement(Token letToken)
        {
            colorRanges.Add(new HighlightRange(letToken.Start, letToken.Length, HighlightRange.RangeType.AlphaKeyword));
        }

        public void OnAfterParseLetStatement(Nodes.Program.DeclarationStatementNode node)
        {
            // This runs after the expression has been parsed, so the expression itself cannot see
            // the name being declared.
            try
            {
                IValue value = node.Expression.Evaluate(CurrentScope, library, adapter);

                // Only values that are workflow variables are registered. For any other value, or
                // a failed evaluation, the name is not added and later uses are marked as errors
                // unless the name resolves some other way.
                if (value is WorkflowVariableValue)
                {
                    var variable = (value as WorkflowVariableValue).Variable.CloneAndRename(node.VariableName);
                    // Do skips the call when there is no statement list scope. Because of
                    // CurrentStatementListScope, the name goes into the innermost statement list.
                    CurrentStatementListScope.Do(s => s.AddVariable(variable));
                }
            }
            catch { }
        }

        public void OnBeforeParseSetStatement(Token setToken)
        {
            // Lists only the locals of the innermost statement list scope. In expression mode,
            // where no such scope exists, the list is empty.
            IEnumerable<AutoCompleteItem> items = CurrentStatementListScope.Return(s => s.Locals.Select(AutoCompleteItem.CreateVariableItem), Enumerable.Empty<AutoCompleteItem>());

            colorRanges.Add(new HighlightRange(setToken.Start, setToken.Length, HighlightRange.RangeType.AlphaKeyword, items));
        }

        public void OnAfterParseSetStatement(Nodes.Program.AssignmentStatementNode node)
        {
        }

        public void OnBeforeParseAssignment(Token symbolToken, Token equalsToken)
        {
            // The assignment target gets a neutral highlight. The equals sign offers the function
            // keyword ahead of the scope items.
            colorRanges.Add(new HighlightRange(symbolToken.Start, symbolToken.Length, HighlightRange.RangeType.NothingSpecial));
            colorRanges.Add(new HighlightRange(equalsToken.Start, equalsToken.Length, HighlightRange.RangeType.Keyword, FunctionKeywordAndCurrentScopeAutocompleteItems));
        }

        public void OnBeforeParseCallStatement(Token callToken)
        {
            colorRanges.Add(new HighlightRange(callToken.Start, callToken.Length, HighlightRange.RangeType.AlphaKeyword));
        }

        public void OnAfterParseCallStatement(Nodes.Program.CallNode node)
        {
        }

        /// <summary>
        /// A function declaration opens its own statement list, so parameters and locals declared
        /// inside it stay inside it. OnAfterParseFunctionDeclarationBody pops it.
        /// </summary>
        public void OnBeforeParseFunctionDeclaration(Token functionKeyword)
        {
            colorRanges.Add(new HighlightRange(functionKeyword.Start, functionKeyword.Length, HighlightRange.RangeType.AlphaKeyword));
            // The new statement list is built on the scope at the point of declaration, so the
            // function body can also see names from outside it.
            stack.Push(new StatementListContext { Scope = new StatementListScope(CurrentScope) });
        }

        public void OnParseFunctionParameterDeclaration(Token symbolToken)
        {
            // The parameter name is cut from the source text by its token offsets. This relies on
            // the statement list pushed by OnBeforeParseFunctionDeclaration, because the result is
            // used without a null check.
            CurrentStatementListScope.AddVariable(new SimpleVariable(expression.Substring(symbolToken.Start, symbolToken.Length)));
        }

        public void OnBeforeParseFunctionDeclarationBody(Token lambdaSign)
        {
            // Completion after the lambda sign offers do followed by the scope items.
            colorRanges.Add(new HighlightRange(lambdaSign.Start, lambdaSign.Length, HighlightRange.RangeType.Keyword, DoKeywordAndCurrentScopeAutocompleteItems));
        }

        public void OnAfterParseFunctionDeclarationBody(FunctionDeclarationNode node)
        {
            stack.Pop();
        }

        public void OnBeforeParseDoBlock(Token doKeyword)
        {
            // Locals declared inside the block live in this statement list and disappear when it
            // is popped at done.
            stack.Push(new StatementListContext { Scope = new StatementListScope(CurrentScope) });
            colorRanges.Add(new HighlightRange(doKeyword.Start, doKeyword.Length, HighlightRange.RangeType.AlphaKeyword));
        }

        public void OnAfterParseDoBlock(IEnumerable<StatementNode> statements, Token doneKeyword)
        {
            // Pops the statement list pushed by OnBeforeParseDoBlock, so the done keyword is
            // recorded after the block's scope is gone.
            stack.Pop();
            colorRanges.Add(new HighlightRange(doneKeyword.Start, doneKeyword.Length, HighlightRange.RangeType.AlphaKeyword));
        }

        public void OnBeforeParseReturnStatement(Token returnKeyword)
        {
            // The return and error keywords offer completion because an expression follows them.
            colorRanges.Add(new HighlightRange(returnKeyword.Start, returnKeyword.Length, HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems));
        }

        public void OnAfterParseReturnStatement(ReturnStatementNode node)
        {
        }

        public void OnBeforeParseErrorStatement(Token errorKeyword)
        {
            colorRanges.Add(new HighlightRange(errorKeyword.Start, errorKeyword.Length, HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems));
        }

        public void OnAfterParseErrorStatement(ErrorStatementNode node)
        {
        }

        public void OnParseBreakStatement(Token breakKeyword)
        {
            // Break and continue take no operand, so they carry no completion items.
            colorRanges.Add(new HighlightRange(breakKeyword.Start, breakKeyword.Length, HighlightRange.RangeType.AlphaKeyword));
        }

        public void OnParseContinueStatement(Token continueKeyword)
        {
            colorRanges.Add(new HighlightRange(continueKeyword.Start, continueKeyword.Length, HighlightRange.RangeType.AlphaKeyword));
        }

        public void OnBeforeParseForLoop(Token forKeyword)
        {
            colorRanges.Add(new HighlightRange(forKeyword.Start, forKeyword.Length, HighlightRange.RangeType.AlphaKeyword));
        }

        public void OnParseForLoopHeader(Token iteratorToken, Token inToken)
        {
            // The iterator token itself gets no highlight. Completion after in lists record sets
            // first.
            colorRanges.Add(new HighlightRange(inToken.Start, inToken.Length, HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItemsByPriority(AutoCompleteItem.AutoCompleteItemType.RecordSet)));
        }

        public void OnAfterParseForLoopSource(Token terminator, ForEachStatementNode node)
        {
            // The loop scope is pushed only after the source has been parsed, so the source
            // resolves in the outer scope and the iterator exists only inside the loop.
            // OnAfterParseForLoop pops it.
            stack.Push(new StatementListContext { Scope = new StatementListScope(CurrentScope) });

            // try to find out whether we're iterating a record set. If we are, we need to make 
            // available a record variable with the iteration name

            try
            {
                WorkflowVariableValue valueObject = node.SetExpression.Evaluate(CurrentScope, library, adapter) as WorkflowVariableValue;
                if (valueObject != null)
                {
                    // A tuple source gives a simple iterator variable. A record set source gives a
                    // record variable with the set's members. Any other kind, or a failed
                    // evaluation, declares no iterator.
                    if (valueObject.Variable is TupleVariable)
                        CurrentStatementListScope.AddVariable(new SimpleVariable(node.IteratorName));

                    else if (valueObject.Variable is RecordSetVariable)
                        CurrentStatementListScope.AddVariable(new RecordVariable(node.IteratorName, (valueObject.Variable as RecordSetVariable).Members.Values));
                }
            }
            catch
            {
            }
        }

        public void OnAfterParseForLoop(Nodes.Program.ForEachStatementNode node)
        {
            stack.Pop();
        }

        public void OnBeforeParseConditionalBlock(Token ifKeyword)
        {
            colorRanges.Add(new HighlightRange(ifKeyword.Start, ifKeyword.Length, HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems));
        }

        public void OnAfterParseIfCondition(Token terminator)
        {
            // The token ending an if condition is highlighted as a keyword, without completion.
            colorRanges.Add(new HighlightRange(terminator.Start, terminator.Length, HighlightRange.RangeType.AlphaKeyword));
        }

        public void OnBeforeParseElseIfClause(Token elseIfKeyword)
        {
            colorRanges.Add(new HighlightRange(elseIfKeyword.Start, elseIfKeyword.Length, HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems));
        }

        public void OnAfterParseElseIfCondition(Token terminator)
        {
            colorRanges.Add(new HighlightRange(terminator.Start, terminator.Length, HighlightRange.RangeType.AlphaKeyword));
        }

        public void OnParseElseClause(Token elseKeyword)
        {
            colorRanges.Add(new HighlightRange(elseKeyword.Start, elseKeyword.Length, HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems));
        }

        public void OnAfterParseConditionalBlock(Token terminatorOrNull, ConditionalBlockNode node)
        {
            // The terminator may be null, and it is highlighted only when present.
            if (terminatorOrNull != null)
                colorRanges.Add(new HighlightRange(terminatorOrNull.Start, terminatorOrNull.Length, HighlightRange.RangeType.AlphaKeyword));
        }

        public void OnDodgedParserError(int start, int length, ParserErrorNode node)
        {
            // These are errors the parser recovered from. Parsing continues afterwards, so several
            // of these ranges can pile up, unlike the single range for a thrown exception.
            errorRanges.Add(new ErrorRange(start, length, node.ParserError.Message));
        }
        #endregion
    }
}
