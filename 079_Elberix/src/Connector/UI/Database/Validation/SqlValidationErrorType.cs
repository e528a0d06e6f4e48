/*
 * Lists the kinds of SQL validation error the connector UI can distinguish.
 */
namespace Elberix.Connector.UI.Database.Validation
{
  public enum SqlValidationErrorType
  {
    AliasMissing,
    ReservedKeywordUsed,
    ApplicationOwnerMissing,
    SyntaxError,
    Unspecified,
  }
}
