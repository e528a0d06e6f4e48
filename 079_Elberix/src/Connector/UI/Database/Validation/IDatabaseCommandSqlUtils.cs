/*
 * Declares per-database SQL helpers: validation that returns a list of errors, pretty-printing,
 * and alias generation, with flags for alias checking and flow-variable handling.
 */
using System.Collections.Generic;
using Elberix.Connector.Shared.DesignTime;
using Elberix.Connector.Database.Shared;

namespace Elberix.Connector.UI.Database.Validation
{
  public interface IDatabaseCommandSqlUtils
  {
    IEnumerable<DataBaseCommandSqlValidationError> ValidateSql(string sqlToValidate, bool checkAliases, bool handleFlowVariables);
    string SqlAsPrettyText(string inputSql);
    string GenerateAliases(string sqlToValidate, bool handleFlowVariables);
  }
}
