/*
 * Holds the enabled log categories as a map from full category name to short name. Being in the
 * map both enables a category and supplies its display name; an unknown name is shown in full.
 */
using System.Collections.Concurrent;

namespace Elberix.Connector.Service.Core.Areas.Logging;

public class LogCategoryService : ILogCategoryService
{
    private readonly ConcurrentDictionary<string, string> categories = new();

    public LogCategoryService(LiveLoggingSettings loggingSettings)
    {
        if (loggingSettings != null)
        {
            foreach (var c in loggingSettings.EnabledCategories)
            {
                AddCategory(c.Category, c.ShortName);
            }
        }
    }
    public void AddCategory(string category, string shortName)
    {
        // TryAdd keeps the first short name registered for a category, and later duplicates are
        // ignored.
        this.categories.TryAdd(category, shortName);
    }

    public void AddCategory<T>(string shortName)
    {
        AddCategory(typeof(T).FullName, shortName);
    }

    public bool IsCategoryEnabled(string categoryName)
    {
        return categories.ContainsKey(categoryName);
    }

    public string GetShortName(string categoryName)
    {
        if(!categories.ContainsKey(categoryName))
        {
            return categoryName;
        }
        else
        {
            return categories[categoryName];
        }
    }

}
