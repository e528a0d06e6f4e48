/*
 * Describes one colour rule: a name, two compared values, a colour, a function code and a
 * position.
 */
namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Common;

public class ColorRule
{
    public string RuleName { get; set; }
    public string FirstValue { get; set; }
    public string SecondValue { get; set; }
    public string Colour { get; set; }
    public string Func { get; set; }
    public int Position { get; set; }
    public ColorRule()
    {
    }
}
