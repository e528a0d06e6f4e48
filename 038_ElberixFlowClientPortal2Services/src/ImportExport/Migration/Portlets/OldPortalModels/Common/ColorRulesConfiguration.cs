/*
 * Wraps a list of colour rules; the parameterless constructor leaves that list null.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Common;

public class ColorRulesConfiguration
{
    public List<ColorRule> ColorRules { get; set; }
    public ColorRulesConfiguration()
    {
    }
}
