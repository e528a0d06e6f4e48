/*
 * Parses a script expression or a full program at design time and collects, for an editor,
 * coloured highlight ranges, autocompletion lists per position and error ranges. The constructor
 * tokenizes the text, picks a root scope from the variable space, optionally pushes a first frame
 * and runs the parser once with this object as its delegate; the parser calls the OnParse,
 * OnBefore and OnAfter methods during that run. A stack of context frames mirrors the nesting
 * being parsed: before-callbacks push a frame holding a scope and the record members expected
 * there, and the matching after-callbacks pop it, so the top frame always gives the current scope.
 * To learn types, members and signatures, subexpressions are evaluated synchronously against that
 * scope; most evaluation failures are swallowed and leave a default, while let, set and return
 * failures become error ranges. Results are read afterwards through ErrorRanges and
 * HighlightRanges, with highlights sorted by start offset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;
using ElbeRix.Flow.Engine.Scripting.Designtime.CodeSensorContext;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
	/// <summary>
	/// Instances are single-use: all parsing happens in the constructor, and the public members
	/// afterwards read the collected ranges or the scope left on the stack.
	/// </summary>
	internal class InternalExpressionCodeSensor : IExpressionParserDelegate
	{
		private readonly string expression;
		private readonly bool fullProgram;
		/// <summary>
		/// Root scope, used by CurrentScope whenever the frame stack is empty and as the parent of
		/// every frame pushed later.
		/// </summary>
		private readonly IDesigntimeExpressionScope scope;
		/// <summary>
		/// The adapter and library are passed to every Evaluate call and function lookup, so they
		/// must exist before the parser starts calling back.
		/// </summary>
		private readonly WorkflowVariableLiteralAdapter adapter;
		private readonly DesigntimeFunctions library;

		public InternalExpressionCodeSensor( string expression, IVariableSpace variableSpace, FlowScriptContext context, VariableUsage scopeVariable, bool fullProgram,
			ComplexVariable expectationOrNull, Action<IMutableScope> scopeAction )
		{
			// Only expression and variableSpace are null-checked; context is dereferenced at once
			// by the tokenizer.
			if( expression == null )
				throw new ArgumentNullException( "expression" );
			if( variableSpace == null )
				throw new ArgumentNullException( "variableSpace" );

			this.expression = expression;
			this.fullProgram = fullProgram;
			// A row scope is built from scopeVariable below, so it must resolve to a table in the
			// variable space, otherwise construction stops here.
			if( scopeVariable != null && !variableSpace.CanResolve( scopeVariable ) )
				throw new ArgumentException( "The given scope variable does not exist as a record set in the variable space" );

			// The token list is materialised once so that the reader and the comment scan below
			// walk the same tokens.
			var tokens = new Tokenizer( context.Version ).Tokenize( expression ).ToList();
			var reader = new TokenReader( expression, tokens );

			// Inline comments never reach the parser callbacks, so they are coloured straight from
			// the tokens here, ahead of every parser-added range; the final sort puts them back in
			// text order.
			foreach( var token in tokens.Where( t => t.Type == Tokenizer.TokenType.InLineComment ) )
				this.colorRanges.Add( new HighlightRange( token.Start, token.Length, HighlightRange.RangeType.Comment ) );

			// With a scope variable the root is a row scope over that table, chained to the
			// workflow scope so the table's columns and the workflow variables both resolve.
			if( scopeVariable == null )
				this.scope = new WorkflowVariableScope( variableSpace, fullProgram );
			else
				this.scope = new TableVariableRowScope( variableSpace.Resolve<TableVariable>( scopeVariable ), new WorkflowVariableScope( variableSpace, fullProgram ) );

			// A full program starts inside a statement-list frame, and scopeAction can seed that
			// scope before parsing begins; this frame is never popped.
			if( fullProgram )
			{
				var scope = new StatementListScope( this.scope );
				if( scopeAction != null )
					scopeAction( scope );

				this.stack.Push( new StatementListContext
				{
					Scope = scope
				} );
			}
			else if( expectationOrNull != null )
				this.stack.Push( new LocalContext()
				{
					Scope = this.CurrentScope,
					ExpectedMembersOrNull = expectationOrNull.Members.Values
				} );

			// The library is built over the root scope, not over any frame, so function lookups in
			// OnParseVariable ignore locals.
			this.adapter = new WorkflowVariableLiteralAdapter();
			this.library = new DesigntimeFunctions( this.adapter, this.scope );

			var parser = new ExpressionParser( context )
			{
				Delegate = this
			};
			// Every callback below runs inside one of these two calls, on this thread.
			try
			{
				if( fullProgram )
					parser.CompileProgram( reader );
				else
					parser.CompileExpression( reader );
			}
			catch( Exception e )
			{
				// The error span is chosen in this order: the failing token, then the text after
				// the last coloured range, then the whole expression.
				var start = 0;
				var length = 0;

				// A SyntaxException that carries a token marks exactly that token, e.g. a token at
				// Start 7 with Length 3 gives ErrorRange(7, 3).
				if( e is SyntaxException && ( e as SyntaxException ).Token != null )
				{
					start = ( e as SyntaxException ).Token.Start;
					length = ( e as SyntaxException ).Token.Length;
				}
				else if( colorRanges.Any() )
				{
					// colorRanges is still in insertion order here, so Last is the most recently
					// added range, not the one furthest right; e.g. a last range at 12 with length
					// 3 in a 20-character text gives start 15 and length 5.
					var lastRange = colorRanges.Last();
					start = lastRange.Start + lastRange.Length;
					length = expression.Length - start;
				}
				else
				{
					start = 0;
					length = expression.Length;
				}

				// A zero or negative length (a token of length 0, or a last range reaching the end
				// of the text) falls back to marking the whole expression.
				if( length > 0 )
					errorRanges.Add( new ErrorRange( start, length, e.Message ) );
				else
					errorRanges.Add( new ErrorRange( 0, expression.Length, e.Message ) );
			}
			finally
			{
				// should already be sorted, but just to be safe!
				this.colorRanges = colorRanges.OrderBy( range => range.Start ).ToList();
			}
		}

		#region Public Interface

		public IEnumerable<AutoCompleteItem> DoKeywordAndCurrentScopeAutocompleteItems
		{
			get
			{
				// The "do" keyword item is placed before the scope and function items; it is
				// offered after the lambda sign of a function declaration.
				return Monads.Yield( AutoCompleteItem.CreateKeywordItem( "do" ) ).Concat( this.CurrentScopeAutocompleteItems );
			}
		}

		public IEnumerable<AutoCompleteItem> FunctionKeywordAndCurrentScopeAutocompleteItems
		{
			get
			{
				// The "function" keyword item is placed before the scope and function items; it is
				// offered after the equals sign of an assignment.
				return Monads.Yield( AutoCompleteItem.CreateKeywordItem( "function" ) ).Concat( this.CurrentScopeAutocompleteItems );
			}
		}

		public IEnumerable<AutoCompleteItem> StatementKeywordsAndCurrentScopeAutocompleteItems
		{
			get
			{
				// Statement keywords come first, then the current scope; this list offers "set"
				// but not "for", whereas AutoCompleteItemsAtBOF offers "for" but not "set".
				yield return AutoCompleteItem.CreateKeywordItem( "let" );
				yield return AutoCompleteItem.CreateKeywordItem( "set" );
				yield return AutoCompleteItem.CreateKeywordItem( "type" );
				yield return AutoCompleteItem.CreateKeywordItem( "if" );
				yield return AutoCompleteItem.CreateKeywordItem( "exec" );
				yield return AutoCompleteItem.CreateKeywordItem( "return" );
				foreach( var item in this.CurrentScopeAutocompleteItems )
					yield return item;
			}
		}

		public IEnumerable<AutoCompleteItem> CurrentScopeAutocompleteItems
		{
			get
			{
				// CurrentScope is read when this getter runs, so a highlight that stores the
				// result keeps the scope of the frame that was on top at that token.
				return this.CurrentScope.AutocompleteItems.Concat( this.GetFunctionAutoCompleteItems( library ) );
			}
		}

		public IEnumerable<AutoCompleteItem> CurrentExpectedMemberAutocompleteItems()
		{
			// Reads only the top frame's expected members; an empty stack or a frame with null
			// expectations gives no items.
			return this.CurrentlyExpectedMembers.Select( m => AutoCompleteItem.CreateRecordFieldItem( m.Name ) );
		}

		public IEnumerable<AutoCompleteItem> CurrentExpectedMemberAutocompleteItemsExcept( IEnumerable<string> alreadyIncludedMembers )
		{
			// Filters by name, e.g. expected {id, name, city} with {id} already written gives name
			// and city.
			return this.CurrentlyExpectedMembers.Where( m => !alreadyIncludedMembers.Contains( m.Name ) ).Select( m => AutoCompleteItem.CreateRecordFieldItem( m.Name ) );
		}

		public IEnumerable<AutoCompleteItem> CurrentScopeAutocompleteItemsByPriority( AutoCompleteItem.AutoCompleteItemType prioritizedType )
		{
			// Items of the prioritised type move to the front in their original order, e.g. [x
			// variable, t table, y variable] with Table gives t, x, y; library functions always
			// come last.
			var priorities = CurrentScope.AutocompleteItems.Where( t => t.Type == prioritizedType );
			var rest = CurrentScope.AutocompleteItems.Where( t => t.Type != prioritizedType );
			return priorities.Concat( rest ).Concat( this.GetFunctionAutoCompleteItems( library ) );
		}

		private IEnumerable<AutoCompleteItem> GetFunctionAutoCompleteItems( DesigntimeFunctions functions )
		{
			// Function items are sorted by name, and only non-deprecated functions are offered.
			foreach( var name in functions.NonDeprecatedFunctions.OrderBy( f => f ) )
				yield return AutoCompleteItem.CreateFunctionItem( name );
		}

		public IEnumerable<ErrorRange> ErrorRanges
		{
			get
			{
				return errorRanges;
			}
		}

		public IEnumerable<HighlightRange> HighlightRanges
		{
			get
			{
				return colorRanges;
			}
		}

		public IEnumerable<AutoCompleteItem> AutoCompleteItemsAtBOF
		{
			get
			{
				// Program keywords are offered only in full-program mode; an expression starts
				// with scope and function items alone.
				if( this.fullProgram )
				{
					yield return AutoCompleteItem.CreateKeywordItem( "let" );
					yield return AutoCompleteItem.CreateKeywordItem( "type" );
					yield return AutoCompleteItem.CreateKeywordItem( "for" );
					yield return AutoCompleteItem.CreateKeywordItem( "if" );
					yield return AutoCompleteItem.CreateKeywordItem( "exec" );
					yield return AutoCompleteItem.CreateKeywordItem( "return" );
				}

				// Reads the root scope directly rather than the top frame, so the items do not
				// depend on what the parse left on the stack.
				foreach( var item in this.scope.AutocompleteItems )
					yield return item;

				foreach( var item in this.GetFunctionAutoCompleteItems( library ) )
					yield return item;
			}
		}

		#endregion

		/// <summary>
		/// Filled in the order the callbacks fire; the constructor sorts the list by Start once
		/// parsing ends.
		/// </summary>
		private readonly List<HighlightRange> colorRanges = new List<HighlightRange>();
		private readonly List<ErrorRange> errorRanges = new List<ErrorRange>();
		/// <summary>
		/// Nesting frames: each before-callback that pushes has a matching after-callback that
		/// pops, and callers depend on that pairing, since Pop removes whatever frame is on top.
		/// </summary>
		private readonly Stack<CodeSensorContextBase> stack = new Stack<CodeSensorContextBase>();

		private IDesigntimeExpressionScope CurrentScope
		{
			get
			{
				// With no frame pushed, the root scope is current.
				return stack.Any() ? stack.Peek().Scope : scope;
			}
		}

		private StatementListScope CurrentStatementListScope
		{
			get
			{
				// A Stack enumerates from its top, so this finds the innermost statement-list
				// frame, which is where let, type and function declarations are registered.
				return stack.FirstOrDefault( s => s is StatementListContext ).IfNotNull( s => ( ( s as StatementListContext ).Scope ) as StatementListScope );
			}
		}

		/// <summary>
		/// The parser calls back synchronously, so asynchronous evaluation is waited for here.
		/// </summary>
		private static T Wait<T>( ValueTask<T> task )
		{
			// GetResult rethrows the task's own exception rather than wrapping it in an
			// AggregateException, so the catch blocks in the callbacks see the real message.
			return task.AsTask().GetAwaiter().GetResult();
		}

		/// <summary>
		/// Same blocking wait for tasks that already are Task instances.
		/// </summary>
		private static T Wait<T>( Task<T> task )
		{
			return task.GetAwaiter().GetResult();
		}

		/// <summary>
		/// Blocking wait for a task with no result; a fault is rethrown to the caller.
		/// </summary>
		private static void Wait( Task task )
		{
			task.GetAwaiter().GetResult();
		}

		#region OnParse*

		public void OnParseVariable( Tokenizer.Token variable, SymbolNode node )
		{
			// Checks run in a fixed order: the literals true, false and nil first, then type
			// names, then scope variables, then library functions, and anything else is an error;
			// e.g. a type name is coloured as Type even if HasVariable would also report it.
			if( node.SymbolName.In( "true", "false", "nil" ) )
				Color( variable, HighlightRange.RangeType.AlphaKeyword );
			else if( Wait( this.CurrentScope.TryResolveVariable<TypeValue>( node.SymbolName ) ).IsSome() )
				Color( variable, HighlightRange.RangeType.Type );
			else if( this.CurrentScope.HasVariable( node.SymbolName ) )
			{
				// Functions held in scope variables show their signature, formatted with the name
				// used here, as extra info; without a signature the extra info is null.
				var value = Wait( this.CurrentScope.ResolveVariable( node.SymbolName ) );
				if( value.IsFunction() )
					Color( variable, HighlightRange.RangeType.OkFunction, Enumerable.Empty<AutoCompleteItem>(),
						value.AsFunction().Signature != null ? value.AsFunction().Signature.ToString( node.SymbolName ) : null );
				else
					Color( variable, HighlightRange.RangeType.OkVariable );
			}
			else if( this.library.HasFunction( node.SymbolName ) )
			{
				// A library function is coloured like a scoped one, with its signature text as
				// extra info.
				var function = this.library.GetFunctionValue( node.SymbolName );
				var codeSensorContext = function.Signature != null ? function.Signature.ToString( node.SymbolName ) : null;
				Color( variable, HighlightRange.RangeType.OkFunction, Enumerable.Empty<AutoCompleteItem>(), codeSensorContext );
			}
			else
				Color( variable, HighlightRange.RangeType.ErrorVariable );
		}

		public void OnParseStringLiteral( Tokenizer.Token literal, StringLiteralNode node )
		{
			Color( literal, HighlightRange.RangeType.Literal );
		}

		public void OnParseNumericLiteral( Tokenizer.Token literal, NumericLiteralNode node )
		{
			Color( literal, HighlightRange.RangeType.Literal );
		}

		public void OnParseUnaryOperator( Tokenizer.Token op, OperatorNode node )
		{
			Color( op, HighlightRange.RangeType.Operator, this.CurrentScopeAutocompleteItems );
		}

		public void OnParseBinaryOperator( Tokenizer.Token token, OperatorNode node )
		{
			Color( token, HighlightRange.RangeType.Operator, this.CurrentScopeAutocompleteItems );
		}

		public void OnBeforeParseParanthesizedExpression( Tokenizer.Token openingParanthesis )
		{
			Color( openingParanthesis, HighlightRange.RangeType.Paranthesis, this.CurrentScopeAutocompleteItems );
		}

		public void OnBeforeParseFunctionParameterList( Tokenizer.Token openingParanthsis, FunctionCallNode functionCallNode )
		{
			// The callee is evaluated to find its signature; if evaluation fails or yields no
			// function, the signature stays null.
			IFunctionSignature signature = null;
			try
			{
				var functionObj = Wait( functionCallNode.FunctionExpression.Evaluate( this.CurrentScope, this.adapter ) );
				signature = functionObj.IsFunction() ? functionObj.AsFunction().Signature : null;
			}
			catch
			{
			}
			// A frame is pushed even when the signature is null, so the pop in
			// OnAfterParseFunctionParameterList always has a frame to remove.
			this.PushFunctionSignatureContext( signature );

			// ExtraInfo is copied from the most recently added range, so whatever the callee's
			// last token received, such as a signature string, is repeated on the parenthesis; the
			// list must not be empty here.
			Color( openingParanthsis, HighlightRange.RangeType.Paranthesis, this.CurrentScopeAutocompleteItems,
				this.colorRanges.Last().ExtraInfo );
		}

		public void OnAfterParseFunctionParameterList( FunctionCallNode functionCallNode )
		{
			this.PopFunctionSignatureContext();
		}

		public void OnAfterParseParanthesizedExpression( Tokenizer.Token closingParanthesis, ParanthesizedExpressionNode node )
		{
			Color( closingParanthesis, HighlightRange.RangeType.Paranthesis );
		}

		private IEnumerable<AutoCompleteItem> CreateDotMembers( IComplexContents contents )
		{
			// Member variables are listed first, then the names of the contents' functions.
			return contents.Members.Values.Select( v =>
						AutoCompleteItem.CreateVariableItem( v ) )
					.Concat( contents.Functions.AllFunctionNames.Select( f => AutoCompleteItem.CreateFunctionItem( f ) ) );
		}

		public void OnBeforeParseDot( Tokenizer.Token dot, OperandNode lvalue, bool showAllTableColumns )
		{
			// The dot is always highlighted; only its autocompletion depends on evaluating the
			// left side, and any failure leaves it without items.
			var highlight = new HighlightRange( dot.Start, dot.Length, HighlightRange.RangeType.Dot );
			if( lvalue != null )
			{
				try
				{
					// The prefix is evaluated in the current scope, so locals and row scopes from
					// enclosing frames are visible to it.
					var prefix = Wait( lvalue.Evaluate( this.CurrentScope, adapter ) );
					var prefixVariable = ( prefix as WorkflowVariableValue ).IfNotNull( v => v.Variable );
					// Extern instances and modules are tested on the value itself; records, tables
					// and simple values are tested on the workflow variable behind it.
					if( prefix.IsExternInstance() )
					{
						highlight.AutoCompleteItemsAfter = CreateDotMembers( prefix.AsExternInstance().ComplexContents );
					}
					else if( prefix.IsModule() )
					{
						// After a module name both its function names and its type names are
						// offered, functions first.
						highlight.AutoCompleteItemsAfter =
							prefix.AsModule().Functions.AllFunctionNames.Select( f => AutoCompleteItem.CreateFunctionItem( f ) )
								.Concat( prefix.AsModule().Types.AllTypeNames.Select( t => AutoCompleteItem.CreateTypeItem( t ) ) );
					}
					else if( prefixVariable.IsRecord() )
					{
						// A record offers its fields and its own functions, as for extern
						// instances.
						highlight.AutoCompleteItemsAfter = CreateDotMembers( prefixVariable.AsRecord().ComplexContents );
					}
					else if( prefixVariable.IsTable() )
					{
						// Inside a function call the legacy syntax reaches a table's columns by dot, so
						// they are offered ahead of the functions.
						highlight.AutoCompleteItemsAfter =
							( showAllTableColumns ? prefixVariable.AsTable().Members.Values.Select( v => AutoCompleteItem.CreateVariableItem( v ) ) : Enumerable.Empty<AutoCompleteItem>() )
								.Concat( Functions.UfcsableFunctionsForTables.Select( f => AutoCompleteItem.CreateFunctionItem( f ) ) );
					}
					else if( prefixVariable.IsSimple() )
					{
						// Simple values offer only the functions that can be called on them with
						// dot syntax.
						highlight.AutoCompleteItemsAfter =
							Functions.UfcsableFunctionsForSimpleValues.Select( f => AutoCompleteItem.CreateFunctionItem( f ) );
					}
				}
				catch
				{
				}
			}
			colorRanges.Add( highlight );
		}

		public void OnAfterParseDot( Tokenizer.Token symbolNameToken, OperandNode lvalue, DotAccessorNode node )
		{
			try
			{
				// The prefix is evaluated again and the member looked up by name; a null or
				// undefined result marks the member as an error, and a thrown exception adds no
				// range for it.
				var prefix = Wait( lvalue.Evaluate( this.CurrentScope, adapter ) );
				var value = Wait( prefix.TryDotOrNull( node.MemberName ) );
				if( value != null && !value.IsUndefined() )
				{
					if( value.IsFunction() )
						Color( symbolNameToken, HighlightRange.RangeType.OkFunction,
							value.AsFunction().Signature != null ? value.AsFunction().Signature.ToString( node.MemberName ) : null );
					else
						Color( symbolNameToken, HighlightRange.RangeType.OkVariable );
				}
				else
					Color( symbolNameToken, HighlightRange.RangeType.ErrorVariable );
			}
			catch
			{
			}
		}

		public void OnBeforeParseFunctionParameter( Tokenizer.Token firstToken, FunctionCallNode functionCallNode )
		{
			// ParameterNodes.Count is the zero-based index of the argument about to be parsed,
			// e.g. in f(a, b) the callback for b sees one node and asks for parameter 1.
			var argIndex = functionCallNode.ParameterNodes.Count;
			// This reads the top frame only; between arguments that is the signature frame from
			// OnBeforeParseFunctionParameterList, because each argument's own frame is popped
			// after the argument.
			var signature = this.CurrentFunctionSignatureOrNull;
			var expectations = Enumerable.Empty<WorkflowVariable>();
			// Only a complex parameter type gives expected members, so a record literal passed as
			// this argument offers that type's fields.
			if( signature != null )
			{
				var argTypeDef = signature.GetParameterTypeDefinition( argIndex, this.CurrentScope );
				if( argTypeDef != null && argTypeDef.IsComplex() )
					expectations = argTypeDef.AsComplex().Members.Values;
			}

			// This frame keeps the current scope and only adds expectations;
			// OnAfterParseFunctionParameter pops it.
			this.stack.Push( new LocalContext()
			{
				ExpectedMembersOrNull = expectations,
				Scope = this.CurrentScope
			} );
		}

		public void OnAfterParseFunctionParameter( Tokenizer.Token terminatorToken, ExpressionNode node, FunctionCallNode functionCallNode )
		{
			// Popping first makes the signature frame the top again, which
			// CurrentFunctionSignatureOrNull needs below.
			stack.Pop();
			if( terminatorToken.Type == Tokenizer.TokenType.Comma )
			{
				// argIndex is checked against ParameterCount so a type name is only asked for an
				// index the signature has.
				var argIndex = functionCallNode.ParameterNodes.Count;
				var signature = this.CurrentFunctionSignatureOrNull;
				if( signature != null && argIndex < signature.ParameterCount )
				{
					// When the next parameter has a named type, that type is offered first and any
					// scope item with the same name is dropped, e.g. "Customer" appears once, at
					// the top.
					var typeName = signature.GetParameterTypeNameOrNull( argIndex );
					if( typeName != null )
						Color( terminatorToken, HighlightRange.RangeType.Comma,
							Monads.Yield( AutoCompleteItem.CreateTypeItem( typeName ) )
								.Concat( CurrentScopeAutocompleteItems.Where( i => i.Name != typeName ) ) );
				}
			}
		}

		public void OnBeforeParseTypedRecordLiteral( OperandNode typeExpression, Tokenizer.Token openingBrace, RecordLiteralNode node )
		{
			// Expectations start as null, so if the type cannot be evaluated the literal offers no
			// fields but still gets a frame.
			var local = new LocalContext()
			{
				Scope = this.CurrentScope,
				ExpectedMembersOrNull = null
			};
			try
			{
				// The type expression must evaluate to a type; its members become the fields
				// offered inside the braces.
				var type = Wait( typeExpression.Evaluate( this.CurrentScope, adapter ) ).AsType();
				local.ExpectedMembersOrNull = type.ComplexContents.Members.Values;
			}
			catch
			{
			}
			// Pushed before colouring, so the brace's items come from this frame;
			// OnAfterParseRecordLiteral pops it.
			this.stack.Push( local );

			Color( openingBrace, HighlightRange.RangeType.Paranthesis, this.CurrentExpectedMemberAutocompleteItems() );
		}

		public void OnBeforeParseRecordLiteral( Tokenizer.Token openingBrace, RecordLiteralNode node )
		{
			// An untyped literal pushes nothing and uses whatever expectations the enclosing frame
			// holds, such as a parameter type or an outer field.
			Color( openingBrace, HighlightRange.RangeType.Paranthesis, this.CurrentExpectedMemberAutocompleteItems() );
		}

		public void OnAfterParseRecordLiteral( Tokenizer.Token closingBrace, RecordLiteralNode node )
		{
			// Only typed literals pushed a frame, so only they pop one; popping for untyped
			// literals would remove an enclosing frame.
			if( node.IsExplicitlyTyped )
				this.PopExpectationContext();
			Color( closingBrace, HighlightRange.RangeType.Paranthesis );
		}

		public void OnBeforeParseExplicitlyNamedRecordField( string fieldName, Tokenizer.Token fieldNameToken, Tokenizer.Token comma )
		{
			this.PushExpectationContext( fieldName );
			// One range covers the field name through the end of the following separator token,
			// e.g. a name at 10 and a separator ending at 15 gives length 5.
			this.colorRanges.Add( new HighlightRange( fieldNameToken.Start, comma.End - fieldNameToken.Start,
				HighlightRange.RangeType.RecordField, this.CurrentScopeAutocompleteItems ) );
		}

		public void OnBeforeParseImplicitlyNamedRecordField( Tokenizer.Token variable, SymbolNode node )
		{
			string typeName = "";
			// Inside a type declaration (found anywhere on the stack) the symbol names a field, so
			// it is not checked against the scope.
			if( this.IsTypeDeclarationContext( out typeName ) )
				Color( variable, HighlightRange.RangeType.NothingSpecial );
			else
			{
				// Outside type declarations an implicitly named field takes its value from a
				// variable of the same name, so that variable must exist.
				var exists = CurrentScope.HasVariable( node.SymbolName );
				Color( variable, exists ? HighlightRange.RangeType.OkVariable : HighlightRange.RangeType.ErrorVariable );
			}
			// Both field callbacks push an expectation frame; OnAfterParseRecordField pops it.
			this.PushExpectationContext( node.SymbolName );
		}

		public void OnAfterParseRecordField( Tokenizer.Token terminatorToken, ExpressionNode node, IEnumerable<string> alreadyParsedFields )
		{
			// Removes the field's frame, leaving the record's frame on top so its expected members
			// can be read.
			this.PopExpectationContext();
			// After a comma only fields not yet written are offered, using the names the parser
			// passes in.
			if( terminatorToken.Type == Tokenizer.TokenType.Comma )
				Color( terminatorToken, HighlightRange.RangeType.Comma, this.CurrentExpectedMemberAutocompleteItemsExcept( alreadyParsedFields ) );
		}

		public void OnBeforeParseLambdaExpression( Tokenizer.Token openingCurlyBrace )
		{
			var local = new LocalContext()
			{
				Scope = this.CurrentScope
			};
			var highlight = new HighlightRange( openingCurlyBrace.Start, openingCurlyBrace.Length, HighlightRange.RangeType.Paranthesis );
			// Pushed before reading the items so they come from the lambda's frame;
			// OnAfterParseLambdaExpression pops it after colouring the closing brace.
			this.stack.Push( local );
			highlight.AutoCompleteItemsAfter = this.CurrentScopeAutocompleteItems;
			this.colorRanges.Add( highlight );
		}

		public void OnAfterParseLambdaExpression( Tokenizer.Token closingCurlyBrace, LambdaExpressionNode node )
		{
			this.colorRanges.Add( new HighlightRange( closingCurlyBrace.Start, closingCurlyBrace.Length,
				HighlightRange.RangeType.Paranthesis ) );
			this.stack.Pop();
		}

		public void OnBeforeParseWhereExpression( Tokenizer.Token whereKeyword, OperandNode sourceExpressionNode, string alias )
		{
			this.AddWhereHighlightRange( whereKeyword, sourceExpressionNode, alias );
		}

		private void AddWhereHighlightRange( Tokenizer.Token whereKeyword, OperandNode sourceExpressionNode, string alias )
		{
			// allowParentScope is true here, so the row scope stays chained to the current scope
			// and outer variables remain usable in the condition; the alias names the row.
			this.PushTableContext( sourceExpressionNode, alias, true );

			this.Color( whereKeyword, HighlightRange.RangeType.AlphaKeyword, this.CurrentScopeAutocompleteItems );
		}

		private void PushTableContext( OperandNode tableExpression, string alias, bool allowParentScope )
		{
			// The frame defaults to the current scope and is pushed even when evaluation fails,
			// keeping the later pop balanced.
			var local = new LocalContext()
			{
				Scope = this.CurrentScope
			};
			try
			{
				var expressionValue = Wait( tableExpression.Evaluate( this.CurrentScope, adapter ) ) as WorkflowVariableValue;
				if( expressionValue != null && expressionValue.Variable is TableVariable )
				{
					var table = expressionValue.Variable as TableVariable;
					// Only a table variable gets a row scope; without a parent scope, as order by
					// and group by request, none is passed to the row scope.
					local.Scope = new TableVariableRowScope( table, allowParentScope ? CurrentScope : null, alias );
				}
				Debug.Assert( local.Scope != null );
			}
			catch
			{
			}
			this.stack.Push( local );
		}

		private IEnumerable<WorkflowVariable> CurrentlyExpectedMembers
		{
			get
			{
				// Only the top frame is consulted; a null list means no expectations.
				if( this.stack.Any() )
					return this.stack.Peek().ExpectedMembersOrNull ?? Enumerable.Empty<WorkflowVariable>();
				else
					return Enumerable.Empty<WorkflowVariable>();
			}
		}

		private void PopFunctionSignatureContext()
		{
			this.stack.Pop();
		}

		private void PushFunctionSignatureContext( IFunctionSignature singature )
		{
			this.stack.Push( new FunctionSignatureContext( singature )
			{
				Scope = this.CurrentScope
			} );
		}

		private IFunctionSignature CurrentFunctionSignatureOrNull
		{
			get
			{
				// Peek needs a non-empty stack; a top frame of any other kind gives a null
				// signature.
				return ( this.stack.Peek() as FunctionSignatureContext ).IfNotNull( c => c.Signature );
			}
		}

		private void PushExpectationContext( string memberOrNull )
		{
			// The member is looked up by name among the current expectations, e.g. a field
			// "address" whose type has street and zip pushes {street, zip}; a missing or simple
			// member pushes an empty list, not null.
			var currentExpectation = this.CurrentlyExpectedMembers.FirstOrDefault( m => m.Name == memberOrNull );
			var members = Enumerable.Empty<WorkflowVariable>();
			if( currentExpectation != null && currentExpectation.IsComplex() )
				members = currentExpectation.AsComplex().Members.Values;

			this.stack.Push( new LocalContext()
			{
				Scope = this.CurrentScope,
				ExpectedMembersOrNull = members
			} );
		}

		private void PushTypeDeclarationContext( string typeName )
		{
			// The frame's scope wraps the current scope under the declared type's name;
			// OnAfterParseTypeDeclaration pops it.
			this.stack.Push( new TypeDeclarationContext( typeName )
			{
				Scope = new TypeDeclarationScope( typeName, CurrentScope )
			} );
		}

		private void PopTypeDeclarationContext()
		{
			this.stack.Pop();
		}

		private bool IsTypeDeclarationContext( out string name )
		{
			// Returns the innermost type declaration on the stack, not only one on top, so fields
			// nested inside literals still count as being in the declaration.
			var declarationInProgress = this.stack.OfType<TypeDeclarationContext>().FirstOrDefault();
			name = declarationInProgress.IfNotNull( c => c.TypeName );
			return declarationInProgress != null;
		}

		private void PopExpectationContext()
		{
			this.stack.Pop();
		}

		public void OnAfterParseWhereExpression( WhereNode node )
		{
			// Pops the table frame that AddWhereHighlightRange pushed.
			stack.Pop();
		}

		public void OnBeforeParseCaseExpression( Tokenizer.Token caseToken )
		{
			// Case expressions only add highlights and push no frames.
			this.colorRanges.Add( new HighlightRange( caseToken.Start, caseToken.Length,
						HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems ) );
		}

		public void OnAfterParseCaseExpression( Tokenizer.Token endToken, CaseNode node )
		{
			this.colorRanges.Add( new HighlightRange( endToken.Start, endToken.Length,
						HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems ) );
		}

		public void OnBeforeParseWhenClause( Tokenizer.Token whenKeyword )
		{
			this.colorRanges.Add( new HighlightRange( whenKeyword.Start, whenKeyword.Length,
						HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems ) );
		}

		/// <summary>
		/// When, then and else clauses push no frames, so these after-callbacks have nothing to
		/// undo.
		/// </summary>
		public void OnAfterParseWhenClause( ExpressionNode whenExpression )
		{
		}

		public void OnBeforeParseThenClause( Tokenizer.Token thenKeyword )
		{
			this.colorRanges.Add( new HighlightRange( thenKeyword.Start, thenKeyword.Length,
						HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems ) );
		}

		public void OnAfterParseThenClause( ExpressionNode resultExpressionNode )
		{
		}

		public void OnBeforeParseElseClause( Tokenizer.Token elseToken )
		{
			this.colorRanges.Add( new HighlightRange( elseToken.Start, elseToken.Length,
						HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems ) );
		}

		public void OnAfterParseElseClause( ExpressionNode resultExpressionNode )
		{
		}

		public void OnBeforeParseExceptExpression( Tokenizer.Token exceptKeyword, OperandNode sourceExpressionNode )
		{
			// An except expression keeps the current scope; only its keyword is highlighted.
			var highlight = new HighlightRange( exceptKeyword.Start, exceptKeyword.Length, HighlightRange.RangeType.AlphaKeyword );
			highlight.AutoCompleteItemsAfter = CurrentScopeAutocompleteItems;
			this.colorRanges.Add( highlight );
		}

		public void OnBeforeParseWith( Tokenizer.Token withKeyword, OperandNode sourceExpression )
		{
			// The keyword is coloured before the frame exists, so it carries no autocompletion.
			this.Color( withKeyword,
				HighlightRange.RangeType.AlphaKeyword );

			var local = new LocalContext()
			{
				Scope = this.CurrentScope
			};
			try
			{
				var expressionValue = Wait( sourceExpression.Evaluate( CurrentScope, adapter ) ) as WorkflowVariableValue;
				// A table gives a row scope and a record a record scope, both chained to the
				// current scope; any other value keeps the current scope with no expectations.
				if( expressionValue != null && expressionValue.Variable.IsComplex() )
				{
					if( expressionValue.Variable.IsTable() )
						local.Scope = new TableVariableRowScope( expressionValue.Variable.AsTable(), CurrentScope );
					else
						local.Scope = new RecordVariableScope( expressionValue.Variable.AsRecord(), CurrentScope );

					// All members are copied into an array as expectations for record literals in
					// the update.
					local.ExpectedMembersOrNull = expressionValue.Variable.AsComplex().Members.Values.ToArray();
				}
			}
			catch
			{
			}
			// Pushed even on failure; OnAfterParseWith pops it.
			this.stack.Push( local );
		}

		public void OnBeforeParseWithWhereClause( Tokenizer.Token whereKeyword )
		{
			// Colours the where of a with-expression, offering items from the with frame pushed
			// earlier.
			this.Color( whereKeyword, HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems );
		}

		public void OnAfterParseWith( UpdatingNode node )
		{
			stack.Pop();
		}

		public void OnAfterParseExceptExpression( ExceptNode node )
		{
		}

		public void OnBeforeParseExceptWhereExpression( Tokenizer.Token exceptKeyword, Tokenizer.Token whereKeyword,
			OperandNode sourceExpressionNode, string alias )
		{
			// The except keyword gets no items; the where keyword that follows carries them and
			// pushes the table frame that OnAfterParseExceptWhereExpression pops.
			this.Color( exceptKeyword, HighlightRange.RangeType.AlphaKeyword );
			this.AddWhereHighlightRange( whereKeyword, sourceExpressionNode, alias );
		}

		public void OnAfterParseExceptWhereExpression( ExceptWhereNode node )
		{
			stack.Pop();
		}

		public void OnBeforeParseOrderBy( OperandNode tableExpression, Tokenizer.Token orderToken )
		{
			// Order by reads the table's rows without a parent scope; OnAfterParseOrderBy pops
			// this frame.
			this.PushTableContext( tableExpression, null, false );
			this.Color( orderToken, HighlightRange.RangeType.AlphaKeyword );
		}

		public void OnBeforeParseOrderClause( Tokenizer.Token initialToken )
		{
			// A one-character opening token is a comma and anything longer is taken as "by", so
			// both get the same items but different colours.
			if( initialToken.Length == 1 )
				// comma  - highlight before expression
				this.Color( initialToken, HighlightRange.RangeType.Comma, this.CurrentScopeAutocompleteItems );
			else
				// by
				this.Color( initialToken, HighlightRange.RangeType.AlphaKeyword, this.CurrentScopeAutocompleteItems );
		}

		public void OnAfterParseOrderClause( ExpressionNode orderExpression, Tokenizer.Token directionTokenOrNull )
		{
			// The direction token is optional; without it nothing is added.
			if( directionTokenOrNull != null )
				this.Color( directionTokenOrNull, HighlightRange.RangeType.AlphaKeyword );
		}

		public void OnAfterParseOrderBy( OrderByNode node )
		{
			stack.Pop();
		}

		#region Select, group by and join

		/// <summary>
		/// The source is parsed before the columns, so the columns are read inside a frame over
		/// the source's rows. The parser sends no after-callback for a select; the frame is popped
		/// when FROM is reached.
		/// </summary>
		public void OnBeforeParseSelectExpression( Tokenizer.Token current, ExpressionNode sourceExpressionNode )
		{
			this.PushTableContext( sourceExpressionNode, null, true );
			this.Color( current, HighlightRange.RangeType.AlphaKeyword, this.CurrentScopeAutocompleteItems );
		}

		public void OnBeforeParseSelection( Tokenizer.Token initialToken )
		{
			this.Color( initialToken, HighlightRange.RangeType.Comma, this.CurrentScopeAutocompleteItems );
		}

		public void OnAfterParseSelectExpression( SelectNode node )
		{
		}

		public void OnParseSelectFrom( Tokenizer.Token fromKeyword )
		{
			// Removes the frame from OnBeforeParseSelectExpression, so after FROM the outer scope
			// applies again, with tables offered first.
			this.stack.Pop();
			this.Color( fromKeyword, HighlightRange.RangeType.AlphaKeyword,
				this.CurrentScopeAutocompleteItemsByPriority( AutoCompleteItem.AutoCompleteItemType.Table ) );
		}

		public void OnParseDistinct( Tokenizer.Token distinctKeyword )
		{
			this.Color( distinctKeyword, HighlightRange.RangeType.AlphaKeyword, this.CurrentScopeAutocompleteItems );
		}

		public void OnParseSelectionAs( Tokenizer.Token asKeyword )
		{
			this.Color( asKeyword, HighlightRange.RangeType.AlphaKeyword );
		}

		public void OnParseSelectionAsName( Tokenizer.Token symbol )
		{
			this.Color( symbol, HighlightRange.RangeType.NothingSpecial );
		}

		public void OnBeforeParseGroupBy( ExpressionNode tableExpressionNode, Tokenizer.Token readerCurrent )
		{
			// Like order by, group by reads the table's rows without a parent scope;
			// OnAfterParseGroupBy pops this frame.
			this.PushTableContext( tableExpressionNode, null, false );
			this.Color( readerCurrent, HighlightRange.RangeType.AlphaKeyword );
		}

		public void OnBeforeParseGroupClause( Tokenizer.Token readerCurrent )
		{
			// As for order clauses, a comma or the keyword "by" opens each clause.
			if( readerCurrent.Length == 1 )
				this.Color( readerCurrent, HighlightRange.RangeType.Comma, this.CurrentScopeAutocompleteItems );
			else
				this.Color( readerCurrent, HighlightRange.RangeType.AlphaKeyword, this.CurrentScopeAutocompleteItems );
		}

		public void OnAfterParseGroupByAs( Tokenizer.Token readerCurrent )
		{
			this.Color( readerCurrent, HighlightRange.RangeType.AlphaKeyword );
		}

		public void OnParseGroupByAsName( Tokenizer.Token readerCurrent )
		{
			this.Color( readerCurrent, HighlightRange.RangeType.NothingSpecial );
		}

		public void OnAfterParseGroupBy( GroupByNode node )
		{
			stack.Pop();
		}

		public void OnAfterParseInnerJoin( Tokenizer.Token innerJoinToken )
		{
			// After an inner join keyword, tables are listed first among the items.
			this.Color( innerJoinToken, HighlightRange.RangeType.AlphaKeyword,
				this.CurrentScopeAutocompleteItemsByPriority( AutoCompleteItem.AutoCompleteItemType.Table ) );
		}

		/// <summary>
		/// Each side of a join condition is read in a frame over the rows of both tables, each
		/// reached through its alias. OnAfterParseJoinClause pops it.
		/// </summary>
		public void OnBeforeParseJoinClause( OperandNode tableExpression, string alias, OperandNode otherTableExpression, string otherAlias, Tokenizer.Token readerCurrent )
		{
			this.PushJoinContext( tableExpression, alias, otherTableExpression, otherAlias );
			this.Color( readerCurrent, HighlightRange.RangeType.AlphaKeyword, this.CurrentScopeAutocompleteItems );
		}

		public void OnBeforeParseJoinClause( OperandNode tableExpression, string alias, OperandNode otherTableExpression, string otherAlias, ExpressionNode previousClause, Tokenizer.Token readerCurrent )
		{
			this.PushJoinContext( tableExpression, alias, otherTableExpression, otherAlias );
			// This overload is used when an earlier clause exists; its leading token is coloured
			// as an operator rather than a keyword.
			this.Color( readerCurrent, HighlightRange.RangeType.Operator, this.CurrentScopeAutocompleteItems );
		}

		public void OnAfterParseJoinClause()
		{
			stack.Pop();
		}

		private void PushJoinContext( OperandNode tableExpression, string alias, OperandNode otherTableExpression, string otherAlias )
		{
			var local = new LocalContext()
			{
				Scope = this.CurrentScope
			};
			// A side that is not a table, or fails to evaluate, adds no rows to the frame.
			foreach( var side in new[] { Tuple.Create( tableExpression, alias ), Tuple.Create( otherTableExpression, otherAlias ) } )
			{
				try
				{
					// Each side is evaluated in the scope built so far, so the second table's row
					// scope is chained under the first one, which is chained under the current
					// scope.
					var expressionValue = Wait( side.Item1.Evaluate( local.Scope, adapter ) ) as WorkflowVariableValue;
					if( expressionValue != null && expressionValue.Variable is TableVariable )
						local.Scope = new TableVariableRowScope( expressionValue.Variable as TableVariable, local.Scope, side.Item2 );
				}
				catch
				{
				}
			}
			this.stack.Push( local );
		}

		#endregion

		public void OnParseNextTupleField( Tokenizer.Token comma )
		{
			// Tuple commas push nothing; the current scope's items are offered for the next field.
			this.colorRanges.Add( new HighlightRange( comma.Start, comma.Length, HighlightRange.RangeType.Comma, this.CurrentScopeAutocompleteItems ) );
		}

		public void OnBeforeParseMapExpression( Tokenizer.Token mapKeyword )
		{
			// Tables are listed first after map, as the usual source.
			this.colorRanges.Add( new HighlightRange( mapKeyword.Start, mapKeyword.Length, HighlightRange.RangeType.AlphaKeyword,
					this.CurrentScopeAutocompleteItemsByPriority( AutoCompleteItem.AutoCompleteItemType.Table ) ) );
		}

		public void OnParseMapAsExpression( ExpressionNode sourceExpressionNode, Tokenizer.Token asKeyword )
		{
			var local = new LocalContext()
			{
				Scope = this.CurrentScope
			};
			var highlight = new HighlightRange( asKeyword.Start, asKeyword.Length, HighlightRange.RangeType.AlphaKeyword );
			try
			{
				// A table gives a row scope and a record a record scope; any other value keeps the
				// current scope.
				var expressionValue = Wait( sourceExpressionNode.Evaluate( CurrentScope, adapter ) ) as WorkflowVariableValue;
				if( expressionValue != null && expressionValue.Variable is TableVariable )
				{
					var table = expressionValue.Variable as TableVariable;
					local.Scope = new TableVariableRowScope( table, CurrentScope );
				}
				else if( expressionValue != null && expressionValue.Variable is RecordVariable )
				{
					var record = expressionValue.Variable as RecordVariable;
					local.Scope = new RecordVariableScope( record, CurrentScope );
				}
				Debug.Assert( local.Scope != null );
			}
			catch
			{
			}
			// Pushed before the items are read, so "as" offers names from the mapped rows or
			// fields; OnAfterParseMapExpression pops it.
			this.stack.Push( local );
			highlight.AutoCompleteItemsAfter = this.CurrentScopeAutocompleteItems;
			this.colorRanges.Add( highlight );
		}

		public void OnAfterParseMapExpression( MapNode node )
		{
			this.stack.Pop();
		}

		public void OnBeforeParseStatement( Tokenizer.Token firstToken )
		{
		}

		public void OnAfterParseStatement( Tokenizer.Token terminator )
		{
		}

		public void OnBeforeParseLetStatement( Tokenizer.Token letToken )
		{
			this.colorRanges.Add( new HighlightRange( letToken.Start, letToken.Length, HighlightRange.RangeType.AlphaKeyword ) );
		}

		public void OnAfterParseLetStatement( DeclarationStatementNode node, Tokenizer.Token letToken, Tokenizer.Token lastToken )
		{
			try
			{
				// The let expression is evaluated in the current scope so the declared name gets
				// the same shape as its value.
				var value = Wait( node.Expression.Evaluate( CurrentScope, adapter ) );
				if( value is WorkflowVariableValue )
				{
					// The variable is cloned under the declared name and added to the innermost
					// statement-list scope, so later statements in that block resolve it.
					var variable = ( value as WorkflowVariableValue ).Variable.CloneAndRename( node.VariableName );
					CurrentStatementListScope.Do( s => s.AddVariable( variable ) );
				}
				else if( value is FunctionValue )
				{
					// A user function is simulated before registration, and the errors it reports
					// through the callback are discarded.
					if( value is UserFunctionValue )
						Wait( ( value as UserFunctionValue ).Simulate( this.CurrentScope, this.adapter,
							( SimulationError e ) =>
							{
							}, node ) );

					this.CurrentStatementListScope.Do( s => s.AddFunction( node.VariableName, value as FunctionValue ) );
				}
			}
			catch( Exception e )
			{
				// The error spans from let to the end of the last token, e.g. let at 4 and a last
				// token ending at 20 gives ErrorRange(4, 16); without a last token nothing is
				// recorded.
				if( lastToken != null )
					this.errorRanges.Add( new ErrorRange( letToken.Start, lastToken.End - letToken.Start, e.Message ) );
			}
		}

		public void OnBeforeParseSetStatement( Tokenizer.Token setTokenOrNull )
		{
			if( setTokenOrNull != null )
			{
				// After set only the locals of the innermost statement-list scope are offered;
				// without such a scope the list is empty.
				var autocomplete = Monads.Return( CurrentStatementListScope,
						s => s.Locals.Select( x => AutoCompleteItem.CreateVariableItem( x ) ), Enumerable.Empty<AutoCompleteItem>() );
				Color( setTokenOrNull, HighlightRange.RangeType.AlphaKeyword, autocomplete );
			}
		}

		public void OnAfterParseSetStatement( AssignmentStatementNode node, Tokenizer.Token setToken, Tokenizer.Token lastToken )
		{
			try
			{
				// The value is evaluated only so that a failure becomes an error over the set
				// statement.
				var value = Wait( node.Expression.Evaluate( CurrentScope, adapter ) );
			}
			catch( Exception e )
			{
				if( lastToken != null && setToken != null )
					this.errorRanges.Add( new ErrorRange( setToken.Start, lastToken.End - setToken.Start, e.Message ) );
			}
		}

		public void OnBeforeParseAssignment( Tokenizer.Token symbolToken, Tokenizer.Token equalsToken, string symbolName, bool isNew )
		{
			// A new name always colours as a valid variable; an existing one must resolve in the
			// current scope.
			if( isNew )
				Color( symbolToken, HighlightRange.RangeType.OkVariable );
			else
				Color( symbolToken, CurrentScope.HasVariable( symbolName ) ? HighlightRange.RangeType.OkVariable : HighlightRange.RangeType.ErrorVariable );

			// The "function" keyword is offered first after the equals sign so a function can be
			// assigned.
			Color( equalsToken, HighlightRange.RangeType.Keyword, FunctionKeywordAndCurrentScopeAutocompleteItems );
		}

		public void OnBeforeParseCallStatement( Tokenizer.Token callToken )
		{
			Color( callToken, HighlightRange.RangeType.AlphaKeyword, CurrentScopeAutocompleteItems );
		}

		public void OnAfterParseCallStatement( CallNode node )
		{
		}

		public void OnBeforeParseFunctionDeclaration( Tokenizer.Token functionKeyword )
		{
			Color( functionKeyword, HighlightRange.RangeType.AlphaKeyword );
		}

		public void OnAfterParseFunctionDeclaration( FunctionDeclarationNode node )
		{
		}

		public void OnParseFunctionParameterDeclaration( Tokenizer.Token symbolToken )
		{
		}

		public void OnBeforeParseFunctionDeclarationBody( Tokenizer.Token lambdaSign, IEnumerable<TypeDefinitionNode.Field> arguments )
		{
			// The body gets its own statement-list frame over the current scope, so parameters and
			// locals stay inside it; OnAfterParseFunctionDeclarationBody pops it.
			this.stack.Push( new StatementListContext
			{
				Scope = new StatementListScope( this.CurrentScope )
			} );

			// Parameter types are resolved through a type collection over the new scope.
			var collection = new TypeCollection( this.CurrentScope );
			foreach( var arg in arguments )
			{
				try
				{
					// Each parameter is converted on its own; one that fails is skipped while the
					// rest are still added.
					var variable = arg.ToVariable( this.CurrentScope, collection );
					this.CurrentStatementListScope.AddVariable( variable );
				}
				catch
				{
				}
			}
			Color( lambdaSign, HighlightRange.RangeType.Keyword, DoKeywordAndCurrentScopeAutocompleteItems );
		}

		public void OnAfterParseFunctionDeclarationBody( FunctionDeclarationNode node )
		{
			this.stack.Pop();
		}

		public void OnBeforeParseDoBlock( Tokenizer.Token doKeyword )
		{
			// A do block opens its own statement-list frame, so its declarations end with the
			// block.
			this.stack.Push( new StatementListContext
			{
				Scope = new StatementListScope( this.CurrentScope )
			} );
			this.colorRanges.Add( new HighlightRange( doKeyword.Start, doKeyword.Length, HighlightRange.RangeType.AlphaKeyword ) );
		}

		public void OnAfterParseDoBlock( IEnumerable<StatementNode> statements, Tokenizer.Token doneKeyword )
		{
			// The frame is popped before "done" is coloured, since the keyword belongs to the
			// enclosing block.
			this.stack.Pop();
			this.colorRanges.Add( new HighlightRange( doneKeyword.Start, doneKeyword.Length, HighlightRange.RangeType.AlphaKeyword ) );
		}

		public void OnBeforeParseReturnStatement( Tokenizer.Token returnKeyword )
		{
			this.colorRanges.Add( new HighlightRange( returnKeyword.Start, returnKeyword.Length,
					HighlightRange.RangeType.AlphaKeyword, this.CurrentScopeAutocompleteItems ) );
		}

		public void OnAfterParseReturnStatement( ReturnStatementNode node, Tokenizer.Token returnToken, Tokenizer.Token lastToken )
		{
			try
			{
				// As for set statements, the value is evaluated only to surface errors over the
				// statement's span.
				var value = Wait( node.ReturnValue.Evaluate( CurrentScope, adapter ) );
			}
			catch( Exception e )
			{
				// Both tokens are needed to build the span; if either is null nothing is recorded.
				if( lastToken != null && returnToken != null )
					this.errorRanges.Add( new ErrorRange( returnToken.Start, lastToken.End - returnToken.Start, e.Message ) );
			}
		}

		public void OnBeforeParseErrorStatement( Tokenizer.Token errorKeyword )
		{
			this.colorRanges.Add( new HighlightRange( errorKeyword.Start, errorKeyword.Length,
					HighlightRange.RangeType.AlphaKeyword, this.CurrentScopeAutocompleteItems ) );
		}

		public void OnAfterParseErrorStatement( ErrorStatementNode node )
		{
		}

		public void OnParseBreakStatement( Tokenizer.Token breakKeyword )
		{
			this.colorRanges.Add( new HighlightRange( breakKeyword.Start, breakKeyword.Length, HighlightRange.RangeType.AlphaKeyword ) );
		}

		public void OnParseContinueStatement( Tokenizer.Token continueKeyword )
		{
			this.colorRanges.Add( new HighlightRange( continueKeyword.Start, continueKeyword.Length, HighlightRange.RangeType.AlphaKeyword ) );
		}

		public void OnBeforeParseForLoop( Tokenizer.Token forKeyword )
		{
			this.colorRanges.Add( new HighlightRange( forKeyword.Start, forKeyword.Length, HighlightRange.RangeType.AlphaKeyword ) );
		}

		public void OnParseForLoopHeader( Tokenizer.Token iteratorToken, Tokenizer.Token inToken )
		{
			this.colorRanges.Add( new HighlightRange( inToken.Start, inToken.Length, HighlightRange.RangeType.AlphaKeyword,
					this.CurrentScopeAutocompleteItemsByPriority( AutoCompleteItem.AutoCompleteItemType.Table ) ) );
		}

		public void OnAfterParseForLoopSource( Tokenizer.Token terminator, ForEachStatementNode node )
		{
			// The frame is pushed before the source is evaluated, so the loop body has a scope to
			// pop in OnAfterParseForLoop even if evaluation fails.
			this.stack.Push( new StatementListContext
			{
				Scope = new StatementListScope( this.CurrentScope )
			} );

			try
			{
				var value = Wait( node.SetExpression.Evaluate( CurrentScope, adapter ) ) as WorkflowVariableValue;
				if( value != null )
				{
					// A tuple or simple source gives a simple iterator, while a table gives a
					// record iterator with the table's columns; any other value adds no iterator
					// variable.
					if( value.Variable is TupleVariable )
						CurrentStatementListScope.AddVariable( new SimpleVariable( node.IteratorName ) );
					else if( value.Variable is SimpleVariable )
						CurrentStatementListScope.AddVariable( new SimpleVariable( node.IteratorName ) );
					else if( value.Variable is TableVariable )
						CurrentStatementListScope.AddVariable( new RecordVariable( node.IteratorName, ( value.Variable as TableVariable ).Members.Values ) );
				}
			}
			catch
			{
			}
		}

		public void OnAfterParseForLoop( ForEachStatementNode node )
		{
			this.stack.Pop();
		}

		public void OnBeforeParseConditionalBlock( Tokenizer.Token ifKeyword )
		{
			this.colorRanges.Add( new HighlightRange( ifKeyword.Start, ifKeyword.Length, HighlightRange.RangeType.AlphaKeyword,
				this.CurrentScopeAutocompleteItems ) );
		}

		public void OnAfterParseIfCondition( Tokenizer.Token terminator )
		{
			// The token ending an if condition is coloured as a keyword without items.
			this.colorRanges.Add( new HighlightRange( terminator.Start, terminator.Length, HighlightRange.RangeType.AlphaKeyword ) );
		}

		public void OnBeforeParseElseIfClause( Tokenizer.Token elseIfKeyword )
		{
			this.colorRanges.Add( new HighlightRange( elseIfKeyword.Start, elseIfKeyword.Length, HighlightRange.RangeType.AlphaKeyword,
				this.CurrentScopeAutocompleteItems ) );
		}

		public void OnAfterParseElseIfCondition( Tokenizer.Token terminator )
		{
			this.colorRanges.Add( new HighlightRange( terminator.Start, terminator.Length, HighlightRange.RangeType.AlphaKeyword ) );
		}

		public void OnParseElseClause( Tokenizer.Token elseKeyword )
		{
			this.colorRanges.Add( new HighlightRange( elseKeyword.Start, elseKeyword.Length, HighlightRange.RangeType.AlphaKeyword,
				this.CurrentScopeAutocompleteItems ) );
		}

		public void OnAfterParseConditionalBlock( Tokenizer.Token terminatorOrNull, ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program.ConditionalBlockNode node )
		{
			// The closing token is optional; without it nothing is added.
			if( terminatorOrNull != null )
			{
				this.colorRanges.Add( new HighlightRange( terminatorOrNull.Start, terminatorOrNull.Length,
					HighlightRange.RangeType.AlphaKeyword ) );
			}
		}

		public void OnDodgedParserError( int start, int length, ParserErrorNode node )
		{
			// The parser recovered from this error and continues, so it is recorded with the span
			// it reports while later callbacks still run.
			this.errorRanges.Add( new ErrorRange( start, length, node.ParserError.Message ) );
		}

		/// <summary>
		/// Colour helpers: each adds one range over the token's Start and Length, with optional
		/// autocompletion items and extra info.
		/// </summary>
		private void Color( Tokenizer.Token token, HighlightRange.RangeType type )
		{
			this.colorRanges.Add( new HighlightRange( token.Start, token.Length, type ) );
		}

		private void Color( Tokenizer.Token token, HighlightRange.RangeType type, IEnumerable<AutoCompleteItem> autocompleteItems )
		{
			this.colorRanges.Add( new HighlightRange( token.Start, token.Length, type, autocompleteItems ) );
		}

		/// <summary>
		/// Extra info without items, used for names that show a signature.
		/// </summary>
		private void Color( Tokenizer.Token token, HighlightRange.RangeType type, string extraInfo )
		{
			this.colorRanges.Add( new HighlightRange( token.Start, token.Length, type, Enumerable.Empty<AutoCompleteItem>(), extraInfo ) );
		}
		private void Color( Tokenizer.Token token, HighlightRange.RangeType type, IEnumerable<AutoCompleteItem> autocompleteItems, string extraInfo )
		{
			this.colorRanges.Add( new HighlightRange( token.Start, token.Length, type, autocompleteItems, extraInfo ) );
		}

		#endregion

		#region Type expression context only

		public void OnBeforeParseTypeDeclaration( Tokenizer.Token typeToken, Tokenizer.Token typeNameToken, string typeName )
		{
			// The keyword and the declared type name are coloured before the frame is pushed.
			Color( typeToken, HighlightRange.RangeType.AlphaKeyword );
			Color( typeNameToken, HighlightRange.RangeType.Type );
			this.PushTypeDeclarationContext( typeName );
		}

		public void OnBeforeParseComplexTypeField( string fieldName, Tokenizer.Token nameToken, Tokenizer.Token colon )
		{
			// After a field's colon the "simple" keyword comes first, then types ahead of other
			// scope items.
			Color( colon, HighlightRange.RangeType.NothingSpecial, Monads.Yield( AutoCompleteItem.CreateKeywordItem( "simple" ) )
					.Concat( CurrentScopeAutocompleteItemsByPriority( AutoCompleteItem.AutoCompleteItemType.Type ) ) );
		}

		public void OnAfterParseComplexTypeField( string referencedTypeNameOrNull, Tokenizer.Token referenceTypeNameTokenOrNull )
		{
			if( referencedTypeNameOrNull != null )
			{
				// "simple" is a keyword, a name resolving to a type is coloured as a type, and
				// anything else is an error.
				if( referencedTypeNameOrNull == "simple" )
					Color( referenceTypeNameTokenOrNull, HighlightRange.RangeType.AlphaKeyword );
				else if( Wait( CurrentScope.TryResolveVariable<TypeValue>( referencedTypeNameOrNull ) ).IsSome() )
					Color( referenceTypeNameTokenOrNull, HighlightRange.RangeType.Type );
				else
					Color( referenceTypeNameTokenOrNull, HighlightRange.RangeType.ErrorVariable );
			}
		}

		public void OnParseSimpleTypeField( string fieldName, Tokenizer.Token fieldNameToken )
		{
		}

		public void OnBeforeParseFieldDefaultValue( Tokenizer.Token equalsToken )
		{
			// A default value is read in a scope over EmptyVariableSpace.Instance instead of the
			// current scope, so names from enclosing frames are not offered there;
			// OnAfterParseFieldDefaultValue pops it.
			stack.Push( new LocalContext()
			{
				Scope = new WorkflowVariableScope( EmptyVariableSpace.Instance )
			} );
			Color( equalsToken, HighlightRange.RangeType.NothingSpecial, CurrentScopeAutocompleteItems );
		}

		public void OnAfterParseFieldDefaultValue( ExpressionNode expression )
		{
			stack.Pop();
		}

		public void OnAfterParseTypeDeclaration( TypeDeclarationStatementNode node, Tokenizer.Token typeToken, Tokenizer.Token lastToken )
		{
			// Popping first means the type is evaluated in, and added to, the enclosing
			// statement-list scope rather than the declaration's own scope.
			this.PopTypeDeclarationContext();
			try
			{
				// A type that fails to evaluate is not registered, so later uses of its name
				// colour as errors.
				var result = node.Evaluate( CurrentScope );
				this.CurrentStatementListScope.Do( s => s.AddTypeDefinition( result ) );
			}
			catch
			{
			}
		}

		#endregion

		#region Opaque

		public void OnBeforeParseScopedBlock( ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.ScopeNode node, Tokenizer.Token thinArrowToken, Tokenizer.Token openingCurlyToken )
		{
			var local = new LocalContext()
			{
				Scope = this.CurrentScope
			};
			try
			{
				// The block's head builds a child scope of the current scope; any failure,
				// including the cast, keeps the current scope.
				local.Scope = ( IDesigntimeExpressionScope )Wait( node.Head.Evaluate( this.CurrentScope, adapter ) ).CreateScope( this.CurrentScope );
			}
			catch
			{
			}
			this.stack.Push( local );

			// The opening curly brace is coloured when present, otherwise the arrow token.
			Color( openingCurlyToken ?? thinArrowToken, HighlightRange.RangeType.Keyword,
				this.CurrentScopeAutocompleteItems );

		}

		public void OnAfterParseScopedBlock( ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.ScopeNode node )
		{
			// Pops the frame pushed by OnBeforeParseScopedBlock.
			this.stack.Pop();
		}

		public void OnBeforeParseGenericTypeSpecialization( Tokenizer.Token firstToken )
		{
		}

		public void OnAfterParseGenericTypeSpecialization()
		{
		}

		public void OnBeforeParseGenericTypeSpecializationParameter( Tokenizer.Token current )
		{
		}

		public void OnAfterParseGenericTypeSpecializationParameter( Tokenizer.Token current )
		{
		}

		#endregion
	}
}
