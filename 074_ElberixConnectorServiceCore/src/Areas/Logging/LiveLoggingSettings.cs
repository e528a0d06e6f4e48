/*
 * Settings listing the log categories to enable, each with its displayed short name.
 */
namespace Elberix.Connector.Service.Core.Areas.Logging;

public class LiveLoggingSettings
{
    public EnabledCategory[] EnabledCategories { get; set; }
}

public class EnabledCategory
{
    public string Category { get; set; }
    public string ShortName { get; set; }
}
