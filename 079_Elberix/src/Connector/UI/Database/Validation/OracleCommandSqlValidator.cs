/*
 * Adds Oracle checks to the base SQL utilities: columns and non-table tokens written without an
 * owner prefix are reported as ApplicationOwnerMissing errors with the token's position, offset
 * and text. Both checks are lazy iterators, so errors are produced only as the caller enumerates
 * them.
 */
using gudusoft.gsqlparser;
using Elberix.Connector.Shared.DesignTime;
using System.Collections.Generic;

namespace Elberix.Connector.UI.Database.Validation
{
    internal class OracleCommandSqlValidator : DatabaseCommandSqlUtils
    {
        public OracleCommandSqlValidator(TGSqlParser parser, IUIHost uiHost) : base(parser, uiHost)
        {
        }

        protected override IEnumerable<DataBaseCommandSqlValidationError> AdditionalVendorSpecificValidation(
            TCustomSqlStatement sqlStatement)
        {
            foreach (TSourceToken sourceElement in sqlStatement.SourceTokenList)
            {
                if (sourceElement.DBObjType != TDBObjType.ttobjColumn) continue; // Is column (function or regular)
                if (sourceElement.ParentToken is null || sourceElement.ParentToken.DBObjType != TDBObjType.ttobjObjectName) continue; // Part of the function name. Skip

                // A column under an object name whose grandparent is a name node is taken as part
                // of a function call and passes; one with no grandparent or another kind of
                // grandparent is reported.
                if (sourceElement.ParentToken.ParentToken is null ||
                    sourceElement.ParentToken.ParentToken.DBObjType != TDBObjType.ttobjName)
                {
                    // Is not a functioncall eg sum(...)
                    yield return new DataBaseCommandSqlValidationError(sourceElement.XPosition,
                        sourceElement.YPosition, sourceElement.Offset,
                        "Missing application owner on: " + sourceElement.AsText,
                        sourceElement.AsText, SqlValidationErrorType.ApplicationOwnerMissing);;
                }
            }
        }

        protected override IEnumerable<DataBaseCommandSqlValidationError> CheckForErrorsOnTableToken(TSourceToken sourceToken)
        {
            // Tokens the parser already marks as tables yield nothing; only other tokens reaching
            // this check are tested.
            if (sourceToken.DBObjType == TDBObjType.ttobjTable) yield break;
            // A token is flagged only when it has no prefix text, is not DUAL in any letter case,
            // and is not in valuesToIgnoreValidationErrorsOn; e.g. 'dual' passes, but 'ORDERS'
            // alone is flagged.
            if (string.IsNullOrEmpty(sourceToken.PrefixText) &&
                sourceToken.AsText.ToUpper() != "DUAL" &&
                !valuesToIgnoreValidationErrorsOn.Contains(sourceToken.AsText))
            {
                yield return new DataBaseCommandSqlValidationError(sourceToken.XPosition, sourceToken.YPosition, sourceToken.Offset, "Missing application owner on: " + sourceToken.AsText, sourceToken.AsText, SqlValidationErrorType.ApplicationOwnerMissing);
            }
        }

        /// <summary>
        /// For Oracle, the token Location is the only one handed to the inherited
        /// ForceParserToAcceptToken.
        /// </summary>
        protected override string ForceParserToAcceptTokens(string sqlToValidate)
        {
            return ForceParserToAcceptToken(sqlToValidate, "Location");
        }
    }


}
