/*
 * Holds the script grammar as one text with one rule per line, plus string constants whose values
 * spell the rule names used in that text. In the text, names prefixed with $ refer to other rules,
 * bare words to token types, and ?, *, + and | mark optional, repeated and alternative parts.
 * Renaming a rule in the text and its constant must go together, since the constant value is the
 * rule name, such as Expression for $Expression.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    public static class FlowScriptGrammar
    {
        /// <summary>
        /// Expression is a flat chain: an optional unary operator, an operand, then any number of
        /// binary operator and operand pairs. For -a + b the chain is Minus, a, Plus, b; no
        /// precedence is written in this rule.
        /// </summary>
        public const string Expression = "Expression";
        public const string UnaryOperator = "UnaryOperator";
        public const string BinaryOperator = "BinaryOperator";
        public const string Operand = "Operand";
        public const string Parenthesized = "Parenthesized";
        /// <summary>
        /// MapAsBlock is Map, an operand, As and a record literal; CaseConstruct needs at least one
        /// When-Then pair and always ends with Else and End.
        /// </summary>
        public const string MapAsBlock = "MapAsBlock";
        public const string CaseConstruct = "CaseConstruct";

        /// <summary>
        /// In a RecordField the colon and expression are optional, so {a, b: 1} holds a bare field
        /// a and a field b set to 1.
        /// </summary>
        public const string RecordLiteral = "RecordLiteral";
        public const string RecordField = "RecordField";
        
        /// <summary>
        /// OrderByClause is an expression with an optional Ascending or Descending token; Name is a
        /// single Symbol token.
        /// </summary>
        public const string OrderByClause = "OrderByClause";
        public const string Name = "Name";
        /// <summary>
        /// DotAccessor through ScopedBlock are written as $Operand &gt; rules, whose bodies start
        /// with the token that follows an operand, such as Dot before a member name or an opening
        /// parenthesis before call arguments.
        /// </summary>
        public const string DotAccessor = "DotAccessor";
        public const string ExceptBlock = "ExceptBlock";
        public const string WhereBlock = "WhereBlock";
        public const string OrderByBlock = "OrderByBlock";

        public const string FunctionCall = "FunctionCall";

        /// <summary>
        /// WithBlock takes one or more comma-separated record literals, each with an optional Where
        /// condition.
        /// </summary>
        public const string WithBlock = "WithBlock";
        public const string Specialization = "Specialization";
        public const string TypeArgument = "TypeArgument";

        public const string ScopedBlock = "ScopedBlock";

        /// <summary>
        /// FunctionDeclaration is Function, an argument list, Lambda, then a curly block, a Do-Done
        /// block or one expression; the argument list is either one name or parenthesized member
        /// declarations.
        /// </summary>
        public const string FunctionDeclaration = "FunctionDeclaration";
        public const string FunctionArgumentList = "FunctionArgumentList";
        public const string MemberDeclaration = "MemberDeclaration";
        /// <summary>
        /// A member type is an optional Times token followed by a type name or an inline
        /// brace-delimited TypeDefinition.
        /// </summary>
        public const string MemberTypeDefinition = "MemberTypeDefinition";
        public const string TypeDefinition = "TypeDefinition";

        /// <summary>
        /// A Program is one or more statements; each Statement is a Let, Set, Return or Break
        /// followed by Semicolon.
        /// </summary>
        public const string Program = "Program";
        public const string Statement = "Statement";
        public const string LetStatement = "LetStatement";
        public const string SetStatement = "SetStatement";
        public const string ReturnStatement = "ReturnStatement";
        public const string BreakStatement = "BreakStatement";
        public const string ContinueStatement = "ContinueStatement";

        /// <summary>
        /// Curly and Do-Done blocks may hold zero statements; SingleStatementBlock is a Colon and
        /// exactly one statement.
        /// </summary>
        public const string CurlyStatementBlock = "CurlyStatementBlock";
        public const string DoDoneStatementBlock = "DoDoneStatementBlock";
        public const string SingleStatementBlock = "SingleStatementBlock";
        public const string LoopStatementBlock = "LoopStatementBlock";

        public const string TypeDeclarationStatement = "TypeDeclarationStatement";

        public static string Grammar = @"

            $Expression     = $UnaryOperator? $Operand ($BinaryOperator $UnaryOperator? $Operand)*;
            $UnaryOperator  = UnaryOperator|Minus|Times;
            $BinaryOperator = BinaryOperator|Equals|Minus|Plus|Times|GreaterThan|LessThan;
            $Operand        = StringLiteral|NumberLiteral|Symbol|$Parenthesized
                                             |$RecordLiteral|$MapAsBlock|$CaseConstruct;
            $Parenthesized  = OpeningParanthesis $Expression ClosingParanthesis;
            $MapAsBlock     = Map $Operand As $RecordLiteral;            
            $CaseConstruct  = Case (When $Expression Then $Expression)+ Else $Expression End;
            $RecordLiteral  = OpeningBrace ($RecordField (Comma $RecordField)*)? ClosingBrace;
            $RecordField    = $Name (Colon $Expression)?;
            $OrderByClause  = $Expression (Ascending|Descending)?;
            $Name           = Symbol;
            $TypeArgument   = $Name $Specialization?;
            
            $FunctionDeclaration = Function $FunctionArgumentList Lambda ($CurlyStatementBlock|$DoDoneStatementBlock|$Expression);
            $FunctionArgumentList = $Name|(OpeningParanthesis $MemberDeclaration* ClosingParanthesis);

            $MemberDeclaration = $Name (Colon $MemberTypeDefinition)?;
            $MemberTypeDefinition = Times? ($Name|$TypeDefinition);

            $TypeDefinition = OpeningBrace ($MemberDeclaration (Comma $MemberDeclaration)*)? ClosingBrace;

            $Operand > $DotAccessor     = Dot $Name;
            $Operand > $ExceptBlock     = Except $Expression;
            $Operand > $WhereBlock      = (As Symbol)? Except? Where $Expression;
            $Operand > $OrderByBlock    = Order By $OrderByClause (Comma $OrderByClause)*;
            $Operand > $OrderByBlock    = Order By $OrderByClause (Comma $OrderByClause)*;
            $Operand > $FunctionCall    = OpeningParanthesis ($Expression (Comma $Expression)*)? ClosingParanthesis;
            $Operand > $Specialization  = LessThan $TypeArgument (Comma $TypeArgument)* GreaterThan; 
            $Operand > $WithBlock       = With $RecordLiteral (Where $Expression)? (Comma $RecordLiteral (Where $Expression)?)*; 
            $Operand > $ScopedBlock     = ThinArrow ($CurlyStatementBlock|$Expression);

            $Program                  = $Statement+;
            $Statement                = ($LetStatement|$SetStatement|$ReturnStatement|$BreakStatement) Semicolon;
            $LetStatement             = Let $Name Equals $Expression;
            $SetStatement             = Set $Name Equals $Expression;
            $ReturnStatement          = Return $Expression;
            $BreakStatement           = Break;
            $ContinueStatement        = Continue;
            $TypeDeclarationStatement = Type $Name Equals $TypeDefinition;

            $CurlyStatementBlock      = OpeningCurlyBrace $Statement* ClosingCurlyBrace;
            $DoDoneStatementBlock     = Do $Statement* Done;
            $SingleStatementBlock     = Colon $Statement;

            //$ConditionalBlock           = $IfClause $ElseIfClause* $ElseClause?;
            //$IfClause                   = If $Expression (((Then $Statement* End) | (Colon $Statement)) | $CurlyStatementBlock);
            //$ElseIfClause               = ElseIf $Expression (((Then $Statement* End) | (Colon $Statement)) | $CurlyStatementBlock);
            //$ElseClause                 = Else (((Colon $Statement)|$Statement*End) | $CurlyStatementBlock);
            
            //$LoopBlock                  = For $Name In $Operand $LoopStatementBlock;
            //$LoopStatementBlock       = $CurlyStatementBlock | $DoDoneStatementBlock | $SingleStatementBlock;

            ";
    }
}
