/*
 * Registers log categories with short names, by string or type argument, and answers lookups.
 */
namespace Elberix.Connector.Service.Core.Areas.Logging;

public interface ILogCategoryService
{
	void AddCategory(string category, string shortName);
	void AddCategory<T>(string shortName);
	bool IsCategoryEnabled(string categoryName);
	string GetShortName(string categoryName);
}
