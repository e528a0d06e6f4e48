/*
 * Turns a parsed expression tree into an ExpressionNode whose parts are in postfix order. Each
 * child of the expression becomes an operator or operand node. A shunting-yard pass then reorders
 * them by operator precedence, while a small state machine rejects misplaced operators and
 * operands. Parenthesized subexpressions are converted recursively into their own ExpressionNode,
 * and dot accessors wrap a converted operand.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Framework.Parsing;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal static class FlowScriptASTConverter
    {
        /// <summary>
        /// Records the kind of the last node seen; only the difference between Operand and the
        /// other states is ever tested.
        /// </summary>
        private enum ParserState
        {
            None,
            Operand,
            Operator,
            UnaryOperator
        }

        /* Algorithm:
         * 
         * Expression <- OperatorExpression | Operand
         * OperatorExpression <- UnaryOperator? Operand (BinaryOperator Operand)*
         * Operand <- LiteralOperand / SymbolOperand / ParenthisizedOperand / ...
         */

        public static ExpressionNode Convert(AbstractNode node)
        {
            // Expression <- Operator* AnyOperand (Operator*, AnyOperand)*
            return new ExpressionNode(
                ConvertToPostfix(
                    from n in node.ChildNodes()
                    select ConvertExpressionPart(n)));
        }

        private static SyntaxTreeNode ConvertExpressionPart(AbstractNode node)
        {
            switch (node.Type)
            {
                case "UnaryOperator":
                    return ConvertUnaryOperator(node);
                case "BinaryOperator":
                    return ConvertBinaryOperator(node);
                case "Operand":
                    return ConvertOperand(node);
            }
            // Any child type other than the three above is rejected.
            throw new System.NotSupportedException();
        }

        private static OperatorNode ConvertUnaryOperator(AbstractNode node)
        {
            // A minus or times token in unary position maps to its dedicated unary operator
            // string, so it is not confused with the binary operator that has the same symbol;
            // other unary operators keep their source text.
            if (node.IsSingleToken(TokenType.Minus))
                return new OperatorNode(OperatorNode.UnaryMinunsString);
            else if (node.IsSingleToken(TokenType.Times))
                return new OperatorNode(OperatorNode.UnaryTimesString);

            return new OperatorNode(node.Extract());
        }

        private static OperatorNode ConvertBinaryOperator(AbstractNode node)
        {
            return new OperatorNode(node.Extract());
        }

        private static DotAccessorNode ConvertDotAccessor(AbstractNode node)
        {
            // The operand part is converted with ConvertOperand, so it must be a single operand,
            // not an operator expression.
            return new DotAccessorNode(node.ChildNode("Name").Extract(), ConvertOperand(node.ChildNode("Operand")));
        }

        private static ParanthesizedExpressionNode ConvertParenthesized(AbstractNode node)
        {
            return new ParanthesizedExpressionNode() { ExpressionNode = Convert(node.ChildNode("Expression")) };
        }

        private static OperandNode ConvertOperand(AbstractNode node)
        {
            #region Single Token

            if (node.IsSingleToken(TokenType.StringLiteral))
            {
                var rawText = node.Extract();
                // Removes only the opening and closing delimiters, so 'a"' becomes a".
                return new StringLiteralNode(rawText.Substring(1, rawText.Length - 2));
            }

            if (node.IsSingleToken(TokenType.NumberLiteral))
            {
                return new NumericLiteralNode(node.Extract());
            }

            if (node.IsSingleToken(TokenType.Symbol))
            {
                return new SymbolNode(node.Extract());
            }

            #endregion

            // Multi-token operands are tried first as a dot accessor and then as a parenthesized
            // expression; anything else throws NotSupportedException.
            AbstractNode realNode = null;

            if ((realNode = node.ChildNode("DotAccessor")) != null)
            {
                return ConvertDotAccessor(realNode);
            }

            if ((realNode = node.ChildNode("Parenthesized")) != null)
            {
                return ConvertParenthesized(realNode);
            }

            throw new System.NotSupportedException();
        }

        private static IEnumerable<SyntaxTreeNode> ConvertToPostfix(IEnumerable<SyntaxTreeNode> nodes)
        {
            var postfixResult = new List<SyntaxTreeNode>();
            var opStack = new Stack<OperatorNode>();

            var state = ParserState.None;

            foreach (var node in nodes)
            {
                if (node is OperatorNode)
                {
                    var op = (node as OperatorNode);
                    if (op.IsUnary)
                    {
                        // A unary operator may open the expression or follow another operator, but
                        // it may never directly follow an operand. It is pushed without popping
                        // anything, so it applies to the operand that comes after it.
                        if (state == ParserState.Operand)
                            throw new SyntaxException("Unexpected operator", null);
                        opStack.Push(op);
                        state = ParserState.UnaryOperator;
                    }
                    else
                    {
                        // A binary operator needs an operand before it, so two binary operators in
                        // a row, or a binary operator right after a unary one, throw.
                        if (state != ParserState.Operand)
                            throw new SyntaxException("Unexpected operator", null);
                        var opidx = op.Precedence;
                        // Popping on equal precedence makes operators left-associative: for a + b
                        // + c the second + pops the first, giving a b + c +.
                        while (opStack.Count > 0 && opStack.Peek().Precedence >= opidx)
                            postfixResult.Add(opStack.Pop());

                        opStack.Push(op);
                        state = ParserState.Operator;
                    }
                }
                else if (node is OperandNode)
                {
                    if (state == ParserState.Operand)
                        throw new SyntaxException("Unexpected operand", null);
                    postfixResult.Add(node);
                    state = ParserState.Operand;
                }
            }

            while (opStack.Count > 0)
                postfixResult.Add(opStack.Pop());

            // Empty input or a trailing operator leaves the state short of Operand and throws; the
            // input - a ends in Operand and gives a followed by unary minus.
            if (state != ParserState.Operand)
                throw new SyntaxException("Expected an operand");

            return postfixResult;
        }
    }
}
