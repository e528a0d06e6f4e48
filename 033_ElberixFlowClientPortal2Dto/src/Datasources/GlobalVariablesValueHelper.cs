/*
 * Prepares global variables for a data source run. For the Database type, entries whose values are
 * null, empty or whitespace are dropped; every other type keeps the dictionary as it is.
 */
using Elberix.Flow.Client.Portal2.DAL.Enums;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

public class GlobalVariablesValueHelper
{
    public static Dictionary<string, string> GetGlobalVariables(
        Dictionary<string, string> globalVariables,
        string dataSourceType,
        bool skipGlobalVariablesValidationLogic = false)
    {
        // Skipping returns the input unchanged, even when it is null; without skipping, a null
        // input also returns null.
        if (skipGlobalVariablesValidationLogic)
        {
            return globalVariables;
        }

        if (globalVariables != null)
        {
            if (dataSourceType == DatasourceTypeDto.Database)
            {
                // Builds a new dictionary: {a: "x", b: " "} becomes {a: "x"}.
                return globalVariables
                    .Where(globalVariable => !string.IsNullOrWhiteSpace(globalVariable.Value))
                    .ToDictionary(globalVariable => globalVariable.Key, globalVariable => globalVariable.Value);
            }
            return globalVariables;
        }
        return null;
    }
}
