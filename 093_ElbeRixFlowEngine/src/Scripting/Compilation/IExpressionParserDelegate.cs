/*
 * Declares the callbacks through which a parser reports each construct of the script language it
 * reads, passing the tokens involved and the syntax nodes built from them. Most constructs come as
 * a Before and After pair. The Before method gets the opening keyword, brace or parenthesis, and
 * sometimes the operand already parsed on its left. The After method gets the finished node or the
 * closing token. Leaves such as symbols, literals, operators, break and continue get a single
 * method. Every member returns void, so an implementer can only observe and record what is parsed,
 * not steer the parse.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    public interface IExpressionParserDelegate
    {
        /// <summary>
        /// Receives both the raw token and the node built from it, so the two can be related
        /// without reparsing the text.
        /// </summary>
        void OnParseVariable(Tokenizer.Token variable, SymbolNode node);
        void OnParseStringLiteral(Tokenizer.Token literal, StringLiteralNode node);
        void OnParseNumericLiteral(Tokenizer.Token literal, NumericLiteralNode node);
        /// <summary>
        /// Unary and binary operators both arrive as an OperatorNode; only which method is called
        /// tells them apart.
        /// </summary>
        void OnParseUnaryOperator(Tokenizer.Token op, OperatorNode node);
        void OnParseBinaryOperator(Tokenizer.Token token, OperatorNode node);
        void OnBeforeParseParanthesizedExpression(Tokenizer.Token openingParanthesis);
        void OnAfterParseParanthesizedExpression(Tokenizer.Token closingParanthesis, ParanthesizedExpressionNode node);
        /// <summary>
        /// The lvalue is the operand left of the dot, already parsed; the member name token only
        /// reaches OnAfterParseDot, and showAllTableColumns is handed over as a flag.
        /// </summary>
        void OnBeforeParseDot(Tokenizer.Token dot, OperandNode lvalue, bool showAllTableColumns);
        void OnAfterParseDot(Tokenizer.Token symbolNameToken, OperandNode lvalue, DotAccessorNode node);
        /// <summary>
        /// The list and per-parameter callbacks all pass the FunctionCallNode being filled;
        /// OnAfterParseFunctionParameter also gets the parsed argument and the token that ended it.
        /// </summary>
        void OnBeforeParseFunctionParameterList(Tokenizer.Token openingParenthesis, FunctionCallNode functionCallNode);
        void OnBeforeParseFunctionParameter(Tokenizer.Token firstToken, FunctionCallNode functionCallNode);
        void OnAfterParseFunctionParameter(Tokenizer.Token terminatorToken, ExpressionNode node, FunctionCallNode functionCallNode);
        void OnAfterParseFunctionParameterList(FunctionCallNode functionCallNode);
        /// <summary>
        /// Differs from OnBeforeParseRecordLiteral only by the typeExpression operand written
        /// before the opening brace.
        /// </summary>
        void OnBeforeParseTypedRecordLiteral(OperandNode typeExpression, Tokenizer.Token openingBrace, RecordLiteralNode node);
        void OnBeforeParseRecordLiteral(Tokenizer.Token openingBrace, RecordLiteralNode node);
        void OnAfterParseRecordLiteral(Tokenizer.Token closingBrace, RecordLiteralNode node);
        /// <summary>
        /// An explicitly named field gives its name as text plus its token and a comma token; an
        /// implicitly named field instead arrives through the next method as a variable token with
        /// its SymbolNode.
        /// </summary>
        void OnBeforeParseExplicitlyNamedRecordField(string fieldName, Tokenizer.Token fieldNameToken, Tokenizer.Token comma);
        void OnBeforeParseImplicitlyNamedRecordField(Tokenizer.Token variable, SymbolNode node);
        /// <summary>
        /// alreadyParsedFields carries the field names parsed so far in the literal, which lets an
        /// implementer check the current field against them.
        /// </summary>
        void OnAfterParseRecordField(Tokenizer.Token terminatorToken, ExpressionNode node, IEnumerable<string> alreadyParsedFields);
        void OnBeforeParseLambdaExpression(Tokenizer.Token openingCurlyBrace);
        void OnAfterParseLambdaExpression(Tokenizer.Token closingCurlyBrace, LambdaExpressionNode node);
        /// <summary>
        /// The alias comes as a plain string, not a token, alongside the source operand that was
        /// parsed before the where keyword.
        /// </summary>
        void OnBeforeParseWhereExpression(Tokenizer.Token whereKeyword, OperandNode sourceExpressionNode, string alias);
        void OnAfterParseWhereExpression(WhereNode node);
        void OnBeforeParseMapExpression(Tokenizer.Token mapKeyword);
        /// <summary>
        /// Reports the source expression together with the as keyword token of a map expression.
        /// </summary>
        void OnParseMapAsExpression(ExpressionNode sourceExpressionNode, Tokenizer.Token asKeyword);
        void OnAfterParseMapExpression(MapNode node);
        void OnBeforeParseExceptExpression(Tokenizer.Token exceptKeyword, OperandNode sourceExpressionNode);
        void OnAfterParseExceptExpression(ExceptNode node);
        /// <summary>
        /// Gets both the except and the where keyword tokens, apart from the separate plain except
        /// and plain where callbacks.
        /// </summary>
        void OnBeforeParseExceptWhereExpression(Tokenizer.Token exceptKeyword, Tokenizer.Token whereKeyword, OperandNode sourceExpressionNode, string alias);
        void OnAfterParseExceptWhereExpression(ExceptWhereNode node);
        void OnBeforeParseCaseExpression(Tokenizer.Token caseToken);
        void OnAfterParseCaseExpression(Tokenizer.Token endToken, CaseNode node);
        void OnBeforeParseWhenClause(Tokenizer.Token whenKeyword);
        void OnAfterParseWhenClause(ExpressionNode whenExpression);
        void OnBeforeParseThenClause(Tokenizer.Token thenKeyword);
        void OnAfterParseThenClause(ExpressionNode resultExpressionNode);
        void OnBeforeParseElseClause(Tokenizer.Token elseToken);
        void OnAfterParseElseClause(ExpressionNode resultExpressionNode);
        /// <summary>
        /// OnBeforeParseWith, its where-clause callback and OnAfterParseWith bracket one with
        /// expression, whose result is an UpdatingNode.
        /// </summary>
        void OnBeforeParseWith(Tokenizer.Token withKeyword, OperandNode sourceExpression);
        void OnBeforeParseWithWhereClause(Tokenizer.Token whereKeyword);
        void OnAfterParseWith(UpdatingNode node);
        void OnParseNextTupleField(Tokenizer.Token comma);
        /// <summary>
        /// Order-by first reports the table operand; each clause then reports its key expression
        /// and a direction token that is named as possibly null.
        /// </summary>
        void OnBeforeParseOrderBy(OperandNode tableExpression, Tokenizer.Token orderToken);
        void OnBeforeParseOrderClause(Tokenizer.Token initialToken);
        void OnAfterParseOrderClause(ExpressionNode orderExpression, Tokenizer.Token directionTokenOrNull);
        void OnAfterParseOrderBy(OrderByNode node);
        /// <summary>
        /// The ScopeNode is passed already created, together with the thin arrow and opening curly
        /// tokens.
        /// </summary>
        void OnBeforeParseScopedBlock(ScopeNode node, Tokenizer.Token thinArrowToken, Tokenizer.Token openingCurlyToken);
        void OnAfterParseScopedBlock(ScopeNode node);
        void OnBeforeParseStatement(Tokenizer.Token firstToken);
        void OnAfterParseStatement(Tokenizer.Token terminator);
        void OnBeforeParseTypeDeclaration(Tokenizer.Token typeToken, Tokenizer.Token typeNameToken, string typeName);
        /// <summary>
        /// Like the After methods for let, set and return, this one gets both the first and the
        /// last token, bounding the statement's span.
        /// </summary>
        void OnAfterParseTypeDeclaration(TypeDeclarationStatementNode node, Tokenizer.Token typeToken, Tokenizer.Token lastToken);
        void OnBeforeParseComplexTypeField(string fieldName, Tokenizer.Token nameToken, Tokenizer.Token colon);
        /// <summary>
        /// Both the referenced type name and its token are named as possibly null.
        /// </summary>
        void OnAfterParseComplexTypeField(string referencedTypeNameOrNull, Tokenizer.Token referenceTypeNameTokenOrNull);
        void OnParseSimpleTypeField(string fieldName, Tokenizer.Token fieldNameToken);
        void OnBeforeParseFieldDefaultValue(Tokenizer.Token equalsToken);
        void OnAfterParseFieldDefaultValue(ExpressionNode expression);
        void OnBeforeParseLetStatement(Tokenizer.Token letToken);
        void OnAfterParseLetStatement(DeclarationStatementNode node, Tokenizer.Token letToken, Tokenizer.Token lastToken);
        /// <summary>
        /// The token here is named as nullable, while OnAfterParseSetStatement takes a plain
        /// setToken.
        /// </summary>
        void OnBeforeParseSetStatement(Tokenizer.Token setTokenOrNull);
        void OnAfterParseSetStatement(AssignmentStatementNode node, Tokenizer.Token setToken, Tokenizer.Token lastToken);
        /// <summary>
        /// The target symbol comes both as text and as its token, with the isNew flag passed
        /// alongside.
        /// </summary>
        void OnBeforeParseAssignment(Tokenizer.Token symbolToken, Tokenizer.Token equalsToken, string symbolName, bool isNew);
        void OnBeforeParseCallStatement(Tokenizer.Token callToken);
        void OnAfterParseCallStatement(CallNode node);
        void OnBeforeParseErrorStatement(Tokenizer.Token errorToken);
        void OnAfterParseErrorStatement(ErrorStatementNode node);
        void OnBeforeParseFunctionDeclaration(Tokenizer.Token functionKeyword);
        void OnAfterParseFunctionDeclaration(FunctionDeclarationNode node);
        void OnParseFunctionParameterDeclaration(Tokenizer.Token symbolToken);
        /// <summary>
        /// Declared parameters arrive as TypeDefinitionNode.Field entries together with the lambda
        /// sign token.
        /// </summary>
        void OnBeforeParseFunctionDeclarationBody(Tokenizer.Token lambdaSign, IEnumerable<TypeDefinitionNode.Field> arguments);
        void OnAfterParseFunctionDeclarationBody(FunctionDeclarationNode node);
        void OnBeforeParseDoBlock(Tokenizer.Token doKeyword);
        /// <summary>
        /// The block's statements arrive as a sequence, not as a node, together with the done
        /// keyword token.
        /// </summary>
        void OnAfterParseDoBlock(IEnumerable<StatementNode> statements, Tokenizer.Token doneKeyword);
        void OnBeforeParseReturnStatement(Tokenizer.Token returnKeyword);
        void OnAfterParseReturnStatement(ReturnStatementNode node, Tokenizer.Token returnToken, Tokenizer.Token lastToken);
        void OnParseBreakStatement(Tokenizer.Token breakKeyword);
        void OnParseContinueStatement(Tokenizer.Token continueKeyword);
        void OnBeforeParseForLoop(Tokenizer.Token forKeyword);
        /// <summary>
        /// Reports the iterator and in tokens; the source expression is reported separately with
        /// its terminator and the ForEachStatementNode.
        /// </summary>
        void OnParseForLoopHeader(Tokenizer.Token iteratorToken, Tokenizer.Token inToken);
        void OnAfterParseForLoopSource(Tokenizer.Token terminator, ForEachStatementNode node);
        void OnAfterParseForLoop(ForEachStatementNode node);
        void OnBeforeParseConditionalBlock(Tokenizer.Token ifKeyword);
        void OnAfterParseIfCondition(Tokenizer.Token terminator);
        void OnBeforeParseElseIfClause(Tokenizer.Token elseIfKeyword);
        void OnAfterParseElseIfCondition(Tokenizer.Token terminator);
        void OnParseElseClause(Tokenizer.Token elseKeyword);
        /// <summary>
        /// Unlike the other conditional callbacks, the terminator here is named as possibly null.
        /// </summary>
        void OnAfterParseConditionalBlock(Tokenizer.Token terminatorOrNull, ConditionalBlockNode node);
        /// <summary>
        /// Takes the error's position as a start and a length instead of a token, along with the
        /// ParserErrorNode.
        /// </summary>
        void OnDodgedParserError(int start, int length, ParserErrorNode node);
        /// <summary>
        /// The generic specialization callbacks carry only tokens, and the After method receives
        /// nothing at all.
        /// </summary>
        void OnBeforeParseGenericTypeSpecialization(Tokenizer.Token firstToken);
        void OnAfterParseGenericTypeSpecialization();
        void OnBeforeParseGenericTypeSpecializationParameter(Tokenizer.Token current);
        void OnAfterParseGenericTypeSpecializationParameter(Tokenizer.Token current);
        void OnBeforeParseSelectExpression(Tokenizer.Token current, ExpressionNode sourceExpressionNode);
        void OnBeforeParseSelection(Tokenizer.Token initialToken);
        void OnAfterParseSelectExpression(SelectNode node);
        void OnParseSelectFrom(Tokenizer.Token fromKeyword);
        void OnParseDistinct(Tokenizer.Token distinctKeyword);
        void OnParseSelectionAs(Tokenizer.Token asKeyword);
        void OnParseSelectionAsName(Tokenizer.Token symbol);
        /// <summary>
        /// Group-by receives its table as an ExpressionNode, whereas order-by and join receive an
        /// OperandNode.
        /// </summary>
        void OnBeforeParseGroupBy(ExpressionNode tableExpressionNode, Tokenizer.Token readerCurrent);
        void OnBeforeParseGroupClause(Tokenizer.Token readerCurrent);
        void OnAfterParseGroupByAs(Tokenizer.Token readerCurrent);
        void OnParseGroupByAsName(Tokenizer.Token readerCurrent);
        void OnAfterParseGroupBy(GroupByNode node);
        void OnAfterParseInnerJoin(Tokenizer.Token innerJoinToken);
        void OnAfterParseJoinClause();
        void OnBeforeParseJoinClause(OperandNode tableExpression, string alias, OperandNode otherTableExpression, string otherAlias, Tokenizer.Token readerCurrent);
        /// <summary>
        /// Overload of the join clause callback that additionally receives previousClause, an
        /// already parsed ExpressionNode.
        /// </summary>
        void OnBeforeParseJoinClause(OperandNode tableExpression, string alias, OperandNode otherTableExpression, string otherAlias, ExpressionNode previousClause, Tokenizer.Token readerCurrent);
    }
}
