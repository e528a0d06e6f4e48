/*
 * Holds the rule names of the flow script grammar and builds the grammar text from them. Grammar
 * is produced once, when the class is initialized, by string.Format. Each {n} in the template is
 * replaced by the entry at position n of the argument list. The literal $ written before it turns
 * that into a rule reference such as $Expression.
 */
using System;

namespace ElbeRix.Flow.Engine.Scripting
{
    public static class FlowScriptGrammar
    {
        /// <summary>
        /// Each trailing ${n} comment gives a position in Grammar's format argument list whose
        /// entry produces this name. The list holds the same name at several positions, and only
        /// the positions the template refers to affect the result.
        /// </summary>
        public const string Expression = "Expression"; //${0}
        public const string UnaryOperator = "UnaryOperator"; //${1}
        public const string BinaryOperator = "BinaryOperator"; //${3}
        public const string Operand = "Operand"; //${2}

        // Further expression types
        public const string Parenthesized = "Parenthesized"; //${9}
        public const string MapAsBlock = "MapAsBlock"; //${11}
        public const string CaseConstruct = "CaseConstruct"; //${12}
        public const string RecordLiteral = "RecordLiteral"; //${10}
        /// <summary>
        /// Used inside RecordLiteral. A field is a Name, optionally followed by Colon and an
        /// Expression, so a field may appear without a value.
        /// </summary>
        public const string RecordField = "RecordField"; //${23}
        /// <summary>
        /// An Expression optionally followed by Ascending or Descending. OrderByBlock joins one or
        /// more of these with Comma.
        /// </summary>
        public const string OrderByClause = "OrderByClause"; //${28}

        // Proper value types
        public const string Name = "Name"; //${26}
        /// <summary>
        /// The rules written on the $Operand &gt; lines, from DotAccessor through ScopedBlock, keep
        /// that prefix literally in the text. Only their {n} parts are substituted.
        /// </summary>
        public const string DotAccessor = "DotAccessor"; //${51}
        public const string ExceptBlock = "ExceptBlock"; //${53}
        public const string WhereBlock = "WhereBlock"; //${55}
        public const string OrderByBlock = "OrderByBlock"; //${57}
        public const string FunctionCall = "FunctionCall"; //${63}
        public const string WithBlock = "WithBlock"; //${69}
        /// <summary>
        /// LessThan, then TypeArgument entries separated by Comma, then GreaterThan. Each
        /// TypeArgument is a Name with an optional Specialization of its own, so specializations
        /// nest recursively.
        /// </summary>
        public const string Specialization = "Specialization"; //${33}
        public const string TypeArgument = "TypeArgument"; //${31}
        public const string ScopedBlock = "ScopedBlock"; //${74}

        // Function and type declarations
        public const string FunctionDeclaration = "FunctionDeclaration"; //${34}
        /// <summary>
        /// Either a single Name, or parentheses around zero or more MemberDeclaration entries. The
        /// rule puts no Comma between those entries.
        /// </summary>
        public const string FunctionArgumentList = "FunctionArgumentList"; //${35}
        public const string MemberDeclaration = "MemberDeclaration"; //${41}
        /// <summary>
        /// An optional Times, then either a Name or an inline TypeDefinition in braces.
        /// </summary>
        public const string MemberTypeDefinition = "MemberTypeDefinition"; //${44}
        public const string TypeDefinition = "TypeDefinition"; //${47}

        // General statements
        public const string Program = "Program"; //${77}
        /// <summary>
        /// One of the Let, Set, Return or Break rules, always closed by Semicolon.
        /// </summary>
        public const string Statement = "Statement"; //${78}
        public const string LetStatement = "LetStatement"; //${80}
        public const string SetStatement = "SetStatement"; //${81}
        public const string ReturnStatement = "ReturnStatement"; //${82}
        public const string BreakStatement = "BreakStatement"; //${83}
        public const string ContinueStatement = "ContinueStatement"; //${93}

        // Blocks
        public const string CurlyStatementBlock = "CurlyStatementBlock"; //${36}
        public const string DoDoneStatementBlock = "DoDoneStatementBlock"; //${37}
        /// <summary>
        /// Colon followed by exactly one Statement, whereas the curly and do/done blocks take zero
        /// or more.
        /// </summary>
        public const string SingleStatementBlock = "SingleStatementBlock"; //${101}
        public const string LoopStatementBlock = "LoopStatementBlock";
        public const string TypeDeclarationStatement = "TypeDeclarationStatement"; //${94}

        /// <summary>
        /// The template must contain no literal { or } apart from placeholders; such braces would
        /// have to be doubled. Every {n} must fall within the argument list, or string.Format
        /// throws during type initialization, which shows up as TypeInitializationException on
        /// first use of the class. Inserting or removing an argument shifts every later position,
        /// so the template and the ${n} comments must change together. Example: ${9} =
        /// OpeningParanthesis ${0} ClosingParanthesis; becomes $Parenthesized = OpeningParanthesis
        /// $Expression ClosingParanthesis;. Expression is a flat operand/operator sequence, so the
        /// grammar itself encodes no operator precedence.
        /// </summary>
        public static string Grammar =
            string.Format(@"

            ${0}     = ${1}? ${2} (${3} ${1}? ${2})*;
            ${1}  = UnaryOperator|Minus|Times;
            ${3} = BinaryOperator|Equals|Minus|Plus|Times|GreaterThan|LessThan;
            ${2}        = StringLiteral|NumberLiteral|Symbol|${9}
                                             |${10}|${11}|${12};
            ${9}  = OpeningParanthesis ${0} ClosingParanthesis;
            ${11}     = Map ${2} As ${10};            
            ${12}  = Case (When ${0} Then ${0})+ Else ${0} End;
            ${10}  = OpeningBrace (${23} (Comma ${23})*)? ClosingBrace;
            ${23}    = ${26} (Colon ${0})?;
            ${28}  = ${0} (Ascending|Descending)?;
            ${26}           = Symbol;
            ${31}   = ${26} ${33}?;
            
            ${34} = Function ${35} Lambda (${36}|${37}|${0});
            ${35} = ${26}|(OpeningParanthesis ${41}* ClosingParanthesis);

            ${41} = ${26} (Colon ${44})?;
            ${44} = Times? (${26}|${47});

            ${47} = OpeningBrace (${41} (Comma ${41})*)? ClosingBrace;

            $Operand > ${51}     = Dot ${26};
            $Operand > ${53}     = Except ${0};
            $Operand > ${55}      = (As Symbol)? Except? Where ${0};
            $Operand > ${57}    = Order By ${28} (Comma ${28})*;
            $Operand > ${57}    = Order By ${28} (Comma ${28})*;
            $Operand > ${63}    = OpeningParanthesis (${0} (Comma ${0})*)? ClosingParanthesis;
            $Operand > ${33}  = LessThan ${31} (Comma ${31})* GreaterThan; 
            $Operand > ${69}       = With ${10} (Where ${0})? (Comma ${10} (Where ${0})?)*; 
            $Operand > ${74}     = ThinArrow (${36}|${0});

            ${77}                  = ${78}+;
            ${78}                = (${80}|${81}|${82}|${83}) Semicolon;
            ${80}             = Let ${26} Equals ${0};
            ${81}             = Set ${26} Equals ${0};
            ${82}          = Return ${0};
            ${83}           = Break;
            ${93}        = Continue;
            ${94} = Type ${26} Equals ${47};

            ${36}      = OpeningCurlyBrace ${78}* ClosingCurlyBrace;
            ${37}     = Do ${78}* Done;
            ${101}     = Colon ${78};

            //$ConditionalBlock           = $IfClause $ElseIfClause* $ElseClause?;
            //$IfClause                   = If ${0} (((Then ${78}* End) | (Colon ${78})) | ${36});
            //$ElseIfClause               = ElseIf ${0} (((Then ${78}* End) | (Colon ${78})) | ${36});
            //$ElseClause                 = Else (((Colon ${78})|${78}*End) | ${36});
            
            //$LoopBlock                  = For ${26} In ${2} ${116};
            //${116}       = ${36} | ${37} | ${101};

            ", Expression, UnaryOperator, Operand, BinaryOperator, UnaryOperator, Operand, UnaryOperator,
            BinaryOperator, Operand, Parenthesized, RecordLiteral, MapAsBlock, CaseConstruct, Parenthesized,
            Expression, MapAsBlock, Operand, RecordLiteral, CaseConstruct, Expression, Expression,
            Expression,
            RecordLiteral, RecordField, RecordField, RecordField, Name, Expression, OrderByClause, Expression, Name,
            TypeArgument, Name, Specialization, FunctionDeclaration, FunctionArgumentList, CurlyStatementBlock,
            DoDoneStatementBlock,
            Expression, FunctionArgumentList, Name, MemberDeclaration, MemberDeclaration,
            Name, MemberTypeDefinition, MemberTypeDefinition, Name, TypeDefinition, TypeDefinition, MemberDeclaration,
            MemberDeclaration, DotAccessor, Name, ExceptBlock, Expression,
            WhereBlock, Expression, OrderByBlock, OrderByClause, OrderByClause, OrderByBlock,
            OrderByClause, OrderByClause, FunctionCall, Expression, Expression, Specialization, TypeArgument,
            TypeArgument, WithBlock, RecordLiteral, Expression, RecordLiteral, Expression, ScopedBlock,
            CurlyStatementBlock, Expression, Program, Statement, Statement, LetStatement, SetStatement,
            ReturnStatement, BreakStatement, LetStatement, Name, Expression, SetStatement, Name,
            Expression, ReturnStatement, Expression, BreakStatement, ContinueStatement, TypeDeclarationStatement, Name, TypeDefinition, CurlyStatementBlock,
            Statement, DoDoneStatementBlock, Statement, SingleStatementBlock, Statement, Expression, Statement,
            Statement, CurlyStatementBlock, Expression, Statement, Statement,
            CurlyStatementBlock, Statement, Statement, CurlyStatementBlock, Name, Operand, LoopStatementBlock,
            LoopStatementBlock, CurlyStatementBlock, DoDoneStatementBlock, SingleStatementBlock
			);
    }
}
