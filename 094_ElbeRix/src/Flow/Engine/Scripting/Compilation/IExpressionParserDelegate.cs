/*
 * Receives notifications from the expression and script parser, with methods for each grammar
 * construct. Most constructs come as a pair: an OnBefore method given the token that opens the
 * construct, and an OnAfter method given the finished node, often with the closing or last token.
 * Constructs of a single token or keyword have one OnParse method instead. Token arguments tie
 * each notification to a place in the source, while OnDodgedParserError gives a start and length.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
	internal interface IExpressionParserDelegate
	{
		/// <summary>
		/// Variables, literals and operators each get one call carrying both the token and the node
		/// already built from it, with no before and after pair.
		/// </summary>
		void OnParseVariable(Tokenizer.Token variable, SymbolNode node);
		void OnParseStringLiteral(Tokenizer.Token literal, StringLiteralNode node);
		void OnParseNumericLiteral(Tokenizer.Token literal, NumericLiteralNode node);
		void OnParseUnaryOperator(Tokenizer.Token op, OperatorNode node);
		void OnParseBinaryOperator(Tokenizer.Token token, OperatorNode node);
		/// <summary>
		/// The before call gets only the opening parenthesis because no node exists yet; the after
		/// call supplies the closing parenthesis and the finished node.
		/// </summary>
		void OnBeforeParseParanthesizedExpression(Tokenizer.Token openingParanthesis);
		void OnAfterParseParanthesizedExpression(Tokenizer.Token closingParanthesis, ParanthesizedExpressionNode node);
		/// <summary>
		/// Dot access is announced with the left operand already parsed; the after call adds the
		/// member name token and the resulting accessor node.
		/// </summary>
		void OnBeforeParseDot(Tokenizer.Token dot, OperandNode lvalue);
		void OnAfterParseDot(Tokenizer.Token symbolNameToken, OperandNode lvalue, DotAccessorNode node);
		/// <summary>
		/// Function calls are bracketed twice, once for the whole list and once per argument; each
		/// per-argument after call gets the token that ended that argument with its expression
		/// node.
		/// </summary>
		void OnBeforeParseFunctionParameterList(Tokenizer.Token openingParanthesis, FunctionCallNode functionCallNode);
		void OnBeforeParseFunctionParameter(Tokenizer.Token firstToken, FunctionCallNode functionCallNode);
		void OnAfterParseFunctionParameter(Tokenizer.Token terminatorToken, ExpressionNode node, FunctionCallNode functionCallNode);
		void OnAfterParseFunctionParameterList(FunctionCallNode functionCallNode);

		/// <summary>
		/// The typed form also passes the type expression parsed before the brace, and the record
		/// node is handed over before any of its fields.
		/// </summary>
		void OnBeforeParseTypedRecordLiteral(OperandNode typeExpression, Tokenizer.Token openingBrace, RecordLiteralNode node);
        
		void OnBeforeParseRecordLiteral(Tokenizer.Token openingBrace, RecordLiteralNode node);
		void OnAfterParseRecordLiteral(Tokenizer.Token closingBrace, RecordLiteralNode node);
		/// <summary>
		/// Explicitly named fields arrive with the name and its token, implicitly named ones as a
		/// variable symbol; OnAfterParseRecordField closes both forms and also receives the names
		/// of fields parsed so far.
		/// </summary>
		void OnBeforeParseExplicitlyNamedRecordField(string fieldName, Tokenizer.Token fieldNameToken, Tokenizer.Token comma);
		void OnBeforeParseImplicitlyNamedRecordField(Tokenizer.Token variable, SymbolNode node);
		void OnAfterParseRecordField(Tokenizer.Token terminatorToken, ExpressionNode node, IEnumerable<string> alreadyParsedFields);
        void OnBeforeParseLambdaExpression(Tokenizer.Token openingCurlyBrace);
        void OnAfterParseLambdaExpression(Tokenizer.Token closingCurlyBrace, LambdaExpressionNode node);
        /// <summary>
        /// The where and except-where forms receive the source expression parsed before the keyword
        /// and an alias string; map gets a separate call for its as keyword.
        /// </summary>
        void OnBeforeParseWhereExpression(Tokenizer.Token whereKeyword, OperandNode sourceExpressionNode, string alias);
		void OnAfterParseWhereExpression(WhereNode node);
		void OnBeforeParseMapExpression(Tokenizer.Token mapKeyword);
		void OnParseMapAsExpression(ExpressionNode sourceExpressionNode, Tokenizer.Token asKeyword);
		void OnAfterParseMapExpression(MapNode node);
		void OnBeforeParseExceptExpression(Tokenizer.Token exceptKeyword, OperandNode sourceExpressionNode);
        void OnAfterParseExceptExpression(ExceptNode node);
		void OnBeforeParseExceptWhereExpression(Tokenizer.Token exceptKeyword, Tokenizer.Token whereKeyword, OperandNode sourceExpressionNode, string alias);
        void OnAfterParseExceptWhereExpression(ExceptWhereNode node);
		/// <summary>
		/// Case expressions have their own before and after calls for each when, then and else
		/// clause; the after call for the whole case gets the end token and the CaseNode.
		/// </summary>
		void OnBeforeParseCaseExpression(Tokenizer.Token caseToken);
		void OnAfterParseCaseExpression(Tokenizer.Token endToken, CaseNode node);
        void OnBeforeParseWhenClause(Tokenizer.Token whenKeyword);
        void OnAfterParseWhenClause(ExpressionNode whenExpression);
		void OnBeforeParseThenClause(Tokenizer.Token thenKeyword);
        void OnAfterParseThenClause(ExpressionNode resultExpressionNode);
		void OnBeforeParseElseClause(Tokenizer.Token elseToken);
        void OnAfterParseElseClause(ExpressionNode resultExpressionNode);
		/// <summary>
		/// Update expressions receive their source expression first, report an optional where
		/// keyword through its own call, and finish with the UpdatingNode.
		/// </summary>
		void OnBeforeParseWith(Tokenizer.Token withKeyword, OperandNode sourceExpression);
        void OnBeforeParseWithWhereClause(Tokenizer.Token whereKeyword);
		void OnAfterParseWith(UpdatingNode node);
		void OnParseNextTupleField(Tokenizer.Token comma);
        /// <summary>
        /// Order-by opens with the table expression and order token, brackets each sort clause
        /// separately, and ends with the whole OrderByNode.
        /// </summary>
        void OnBeforeParseOrderBy(OperandNode tableExpression, Tokenizer.Token orderToken);
        void OnBeforeParseOrderClause(Tokenizer.Token initialToken);
        void OnAfterParseOrderClause(ExpressionNode orderExpression, Tokenizer.Token directionTokenOrNull);
		void OnAfterParseOrderBy(OrderByNode node);

        void OnBeforeParseScopedBlock(ScopeNode node, Tokenizer.Token thinArrowToken, Tokenizer.Token openingCurlyToken);
        void OnAfterParseScopedBlock(ScopeNode node);
        void OnBeforeParseStatement(Tokenizer.Token firstToken);
        void OnAfterParseStatement(Tokenizer.Token terminator);

		/// <summary>
		/// Type declarations report complex fields with name, colon and referenced type, simple
		/// fields with only a name, and default values as a bracketed expression.
		/// </summary>
		void OnBeforeParseTypeDeclaration(Tokenizer.Token typeToken, Tokenizer.Token typeNameToken, string typeName);
	    void OnAfterParseTypeDeclaration(TypeDeclarationStatementNode node, Tokenizer.Token typeToken, Tokenizer.Token lastToken);
		void OnBeforeParseComplexTypeField(string fieldName, Tokenizer.Token nameToken, Tokenizer.Token colon);
		void OnAfterParseComplexTypeField(string referencedTypeNameOrNull, Tokenizer.Token referenceTypeNameTokenOrNull);
	    void OnParseSimpleTypeField(string fieldName, Tokenizer.Token fieldNameToken);

		void OnBeforeParseFieldDefaultValue(Tokenizer.Token equalsToken);
        void OnAfterParseFieldDefaultValue(ExpressionNode expression);
		/// <summary>
		/// The after calls for let and set statements get both the keyword token and the last
		/// token, giving the full span of the statement.
		/// </summary>
		void OnBeforeParseLetStatement(Tokenizer.Token letToken);
	    void OnAfterParseLetStatement(DeclarationStatementNode node, Tokenizer.Token letToken, Tokenizer.Token lastToken);

	    void OnBeforeParseSetStatement(Tokenizer.Token setTokenOrNull);
	    void OnAfterParseSetStatement(AssignmentStatementNode node, Tokenizer.Token setToken, Tokenizer.Token lastToken);
	    void OnBeforeParseAssignment(Tokenizer.Token symbolToken, Tokenizer.Token equalsToken, string symbolName, bool isNew);

		void OnBeforeParseCallStatement(Tokenizer.Token callToken);
	    void OnAfterParseCallStatement(CallNode node);
		void OnBeforeParseErrorStatement(Tokenizer.Token errorToken);
	    void OnAfterParseErrorStatement(ErrorStatementNode node);
		void OnBeforeParseFunctionDeclaration(Tokenizer.Token functionKeyword);
	    void OnAfterParseFunctionDeclaration(FunctionDeclarationNode node);
        /// <summary>
        /// Each parameter name is reported on its own; the body callback then receives the
        /// collected parameters as type definition fields.
        /// </summary>
        void OnParseFunctionParameterDeclaration(Tokenizer.Token symbolToken);
		void OnBeforeParseFunctionDeclarationBody(Tokenizer.Token lambdaSign, IEnumerable<TypeDefinitionNode.Field> arguments);
	    void OnAfterParseFunctionDeclarationBody(FunctionDeclarationNode node);

		/// <summary>
		/// The after call for a do block gets the parsed statements and the done keyword, not a
		/// single node.
		/// </summary>
		void OnBeforeParseDoBlock(Tokenizer.Token doKeyword);
        void OnAfterParseDoBlock(IEnumerable<StatementNode> statements, Tokenizer.Token doneKeyword);
		void OnBeforeParseReturnStatement(Tokenizer.Token returnKeyword);
	    void OnAfterParseReturnStatement(ReturnStatementNode node);
		void OnParseBreakStatement(Tokenizer.Token breakKeyword);
        void OnParseContinueStatement(Tokenizer.Token continueKeyword);
		/// <summary>
		/// For loops report the iterator and in tokens, then the source terminator with the node,
		/// then the completed loop.
		/// </summary>
		void OnBeforeParseForLoop(Tokenizer.Token forKeyword);
        void OnParseForLoopHeader(Tokenizer.Token iteratorToken, Tokenizer.Token inToken);
        void OnAfterParseForLoopSource(Tokenizer.Token terminator, ForEachStatementNode node);
		void OnAfterParseForLoop(ForEachStatementNode node);
		/// <summary>
		/// Conditional blocks get one before and one after call per if or else-if condition; the
		/// closing call takes a terminator that may be null, as its parameter name says.
		/// </summary>
		void OnBeforeParseConditionalBlock(Tokenizer.Token ifKeyword);
		void OnAfterParseIfCondition(Tokenizer.Token terminator);
		void OnBeforeParseElseIfClause(Tokenizer.Token elseIfKeyword);
		void OnAfterParseElseIfCondition(Tokenizer.Token terminator);
        void OnParseElseClause(Tokenizer.Token elseKeyword);
        void OnAfterParseConditionalBlock(Tokenizer.Token terminatorOrNull, ConditionalBlockNode node);
	    /// <summary>
	    /// Unlike the other methods, a dodged error is located by start and length instead of a
	    /// token.
	    /// </summary>
	    void OnDodgedParserError(int start, int length, ParserErrorNode node);

		/// <summary>
		/// The closing call for a generic type specialization takes no arguments, so an
		/// implementation must keep its own state from the matching before calls.
		/// </summary>
		void OnBeforeParseGenericTypeSpecialization(Tokenizer.Token firstToken);
		void OnAfterParseGenericTypeSpecialization();
		void OnBeforeParseGenericTypeSpecializationParameter(Tokenizer.Token current);
		void OnAfterParseGenericTypeSpecializationParameter(Tokenizer.Token current);
	}
}
