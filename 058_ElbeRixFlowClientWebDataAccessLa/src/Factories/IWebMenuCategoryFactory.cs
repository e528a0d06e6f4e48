/*
 * Converts a runtime menu Category into the WebMenuCategory view model for the web layer.
 */
using ElbeRix.Flow.Client.Runtime.Menu;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Factories
{
    public interface IWebMenuCategoryFactory
    {
        WebMenuCategory CreateInstance(Category category);
    }
}
