/*
 * Declares the callbacks a design-time listener receives while ExpressionParser works. Most
 * constructs have a Before method that takes the keyword or opening token, and an After method
 * that takes the closing or terminator token and the finished node. A listener can therefore keep
 * its own stack of open constructs and match each pair. Some nodes, such as FunctionNode and
 * RecordLiteralNode, are already handed over in the Before call. Being internal, it can be
 * implemented only inside its assembly.
 */
using System.Collections.Generic;
using ElbeRix.Workflow.Scripting.Compilation.Nodes;
using ElbeRix.Workflow.Scripting.Compilation.Nodes.Program;
using static ElbeRix.Workflow.Scripting.Compilation.Tokenizer;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    /// <summary>
    /// Told by ExpressionParser about each token and node as it is parsed, so a design-time
    /// listener can follow the code's structure. The parser calls it only when one is set.
    /// </summary>
    internal interface IExpressionParserDelegate
    {
        void OnParseVariable(Token variable, SymbolNode node);

        void OnParseStringLiteral(Token literal, StringLiteralNode node);

        void OnParseNumericLiteral(Token literal, NumericLiteralNode node);

        void OnParseUnaryOperator(Token op, OperatorNode node);

        void OnParseBinaryOperator(Token token, OperatorNode node);

        void OnBeforeParseParanthesizedExpression(Token openingParanthesis);

        void OnAfterParseParanthesizedExpression(Token closingParanthesis, ParanthesizedExpressionNode node);

        /// <summary>
        /// lvalue is the operand left of the dot; the After call adds the member name token and the
        /// finished accessor node.
        /// </summary>
        void OnBeforeParseDot(Token dot, OperandNode lvalue);

        void OnAfterParseDot(Token symbolNameToken, OperandNode lvalue, DotAccessorNode node);

        /// <summary>
        /// The node is given here together with the opening parenthesis, so a listener can attach
        /// to it before its closing token arrives.
        /// </summary>
        void OnBeforeParseFunction(Token functionName, Token openingParanthesis, FunctionNode node);

        void OnAfterParseFunction(Token closingParanthesis, FunctionNode node);

        void OnBeforeParseFunctionParameter(Token firstToken);

        void OnAfterParseFunctionParameter(Token terminatorToken, ExpressionNode node);

        void OnBeforeParseRecordLiteral(Token openingBrace, RecordLiteralNode node);

        void OnAfterParseRecordLiteral(Token closingBrace, RecordLiteralNode node);

        /// <summary>
        /// An explicitly named field gets a name token and a comma token; an implicitly named one
        /// gets a variable token and its symbol node.
        /// </summary>
        void OnBeforeParseExplicitlyNamedRecordField(Token fieldName, Token comma);

        void OnBeforeParseImplicitlyNamedRecordField(Token variable, SymbolNode node);

        void OnAfterParseRecordField(Token terminatorToken, ExpressionNode node);

        void OnBeforeParseLambdaExpression(Token openingCurlyBrace);

        void OnAfterParseLambdaExpression(Token closingCurlyBrace, LambdaExpressionNode node);

        /// <summary>
        /// Where, except, except-where and map are given the already parsed source expression in
        /// their Before or as call, alongside their keywords.
        /// </summary>
        void OnBeforeParseWhereExpression(Token whereKeyword, ExpressionNode sourceExpressionNode);

        void OnAfterParseWhereExpression(WhereNode node);

        void OnBeforeParseCaseExpression(Token caseToken);

        void OnAfterParseCaseExpression(Token endToken, CaseNode node);

        void OnBeforeParseWhenClause(Token whenKeyword);

        void OnAfterParseWhenClause(ExpressionNode whenExpression);

        void OnBeforeParseThenClause(Token thenKeyword);

        void OnAfterParseThenClause(ExpressionNode resultExpressionNode);

        void OnBeforeParseElseClause(Token elseToken);

        void OnAfterParseElseClause(ExpressionNode resultExpressionNode);

        void OnBeforeParseExceptExpression(Token exceptKeyword, ExpressionNode sourceExpressionNode);

        void OnAfterParseExceptExpression(ExceptNode node);

        void OnBeforeParseExceptWhereExpression(Token exceptKeyword, Token whereKeyword, ExpressionNode sourceExpressionNode);

        void OnAfterParseExceptWhereExpression(ExceptWhereNode node);

        void OnParseNextTupleField(Token comma);

        void OnBeforeParseMapExpression(Token mapKeyword);

        /// <summary>
        /// Receives the map's source expression and the as keyword together.
        /// </summary>
        void OnParseMapAsExpression(ExpressionNode sourceExpressionNode, Token asKeyword);

        void OnAfterParseMapExpression(MapNode node);

        void OnBeforeParseStatement(Token firstToken);

        void OnAfterParseStatement(Token terminator);

        void OnBeforeParseLetStatement(Token letToken);

        void OnAfterParseLetStatement(DeclarationStatementNode node);

        void OnBeforeParseSetStatement(Token setToken);

        void OnAfterParseSetStatement(AssignmentStatementNode node);

        void OnBeforeParseAssignment(Token symbolToken, Token equalsToken);

        void OnBeforeParseCallStatement(Token callToken);

        void OnAfterParseCallStatement(CallNode node);

        void OnBeforeParseFunctionDeclaration(Token functionKeyword);

        void OnParseFunctionParameterDeclaration(Token symbolToken);

        void OnBeforeParseFunctionDeclarationBody(Token lambdaSign);

        void OnAfterParseFunctionDeclarationBody(FunctionDeclarationNode node);

        void OnBeforeParseDoBlock(Token doKeyword);

        /// <summary>
        /// Unlike most After calls, this one gets the block's statements and its closing keyword
        /// instead of a single node.
        /// </summary>
        void OnAfterParseDoBlock(IEnumerable<StatementNode> statements, Token doneKeyword);

        void OnBeforeParseReturnStatement(Token returnKeyword);

        void OnAfterParseReturnStatement(ReturnStatementNode node);

        void OnBeforeParseErrorStatement(Token errorKeyword);

        void OnAfterParseErrorStatement(ErrorStatementNode node);

        void OnParseBreakStatement(Token breakKeyword);

        void OnParseContinueStatement(Token continueKeyword);

        void OnBeforeParseForLoop(Token forKeyword);

        /// <summary>
        /// Takes the iterator and in tokens; the loop source and the whole loop each have their own
        /// After call.
        /// </summary>
        void OnParseForLoopHeader(Token iteratorToken, Token inToken);

        void OnAfterParseForLoopSource(Token terminator, ForEachStatementNode node);

        void OnAfterParseForLoop(ForEachStatementNode node);

        void OnBeforeParseConditionalBlock(Token ifKeyword);

        /// <summary>
        /// If and else-if conditions are reported only by their terminator token, with no node.
        /// </summary>
        void OnAfterParseIfCondition(Token terminator);

        void OnBeforeParseElseIfClause(Token elseIfKeyword);

        void OnAfterParseElseIfCondition(Token terminator);

        void OnParseElseClause(Token elseKeyword);

        void OnAfterParseConditionalBlock(Token terminatorOrNull, ConditionalBlockNode node);

        /// <summary>
        /// Reports an error the parser got past by a start and a length instead of by tokens,
        /// together with its error node.
        /// </summary>
        void OnDodgedParserError(int start, int length, ParserErrorNode node);
    }
}
