/*
 * Converts a runtime menu category into a web menu category that keeps the title and only the
 * visible items, each converted by the injected workflow item factory.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Client.Runtime.Menu;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Factories
{
    public class WebMenuCategoryFactory : IWebMenuCategoryFactory
    {
        private readonly IWebMenuWorkflowItemFactory webMenuWorkflowItemFactory;

        public WebMenuCategoryFactory(IWebMenuWorkflowItemFactory webMenuWorkflowItemFactory)
        {
            if (webMenuWorkflowItemFactory == null)
            {
                throw new ArgumentNullException("webMenuWorkflowItemFactory");
            }
            this.webMenuWorkflowItemFactory = webMenuWorkflowItemFactory;
        }

        public WebMenuCategory CreateInstance(Category category)
        {
            // Hidden items are filtered out before mapping, so the item factory never sees them.
            // The remaining items keep their original order, and a category with no visible items
            // gets an empty list.
            var webItems = category.Items.Where(i => i.IsVisible).Select(item => webMenuWorkflowItemFactory.CreateInstance(item)).ToList();

            return new WebMenuCategory
                {
                    Title = category.Title,
                    Items = webItems
                };
        }
    }
}
