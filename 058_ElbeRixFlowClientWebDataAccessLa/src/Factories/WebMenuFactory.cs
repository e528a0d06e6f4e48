/*
 * Builds a web menu view model from a workflow menu. Visible categories and uncategorized items
 * pass through the two injected factories. The total item count then picks a size label, and every
 * produced item receives a sequential track index. Root items are numbered first, then category
 * items in category order, so indices run from 0 to count minus one across the whole menu.
 */
using ElbeRix.Flow.Client.Runtime.Menu;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;
using System;
using System.Linq;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Factories
{
    /// <summary>
    /// Factory for creating IWebMenu instances.
    /// </summary>
    public class WebMenuFactory : IWebMenuFactory
    {
        /// <summary>
        /// Uses IWebMenuCategoryFactory and IWebMenuWorkflowItemFactory to construct a IWebMenu.
        /// </summary>
        /// <param name="workflowMenu">The workflow menu.</param>
        public WebMenu CreateInstance(WorkflowMenu workflowMenu)
        {
            // A category is kept when at least one of its items is visible; which of its items
            // appear is decided by the category factory.
            var categories = workflowMenu.Categories.Where(c => c.Items.Any(i => i.IsVisible)).Select(item => _webMenuCategoryFactory.CreateInstance(item)).ToList();
            // Uncategorized items are filtered one by one, so an invisible root item never reaches
            // the item factory.
            var rootItems = workflowMenu.UncategorizedItems.Where(i => i.IsVisible).Select(item => _webMenuWorkflowItemFactory.CreateInstance(item)).ToList();
            
            // SIZE
            var itemCount = rootItems.Count + categories.Sum(x => x.Items.Count);
            // Example: 3 root items and categories with 2 and 5 items give 10, so the size is
            // medium; up to 4 items stays large, and 41 or more is small.
            var size = "large";
            if (itemCount > 40)
                size = "small";
            else if (itemCount > 4)
                size = "medium";

            //TRACK INDEX
            var trackIndex = 0;
            // With 3 root items they take indices 0, 1 and 2, and the first item of the first
            // category gets 3.
            foreach (var rootItem in rootItems)
            {
                rootItem.TrackIndex = trackIndex;
                trackIndex++;
            }
            foreach (var category in categories)
            {
                foreach (var item in category.Items)
                {
                    item.TrackIndex = trackIndex;
                    trackIndex++;
                }
            }
            // A null or empty title becomes four dashes, and the identifier is sent as a string.
            return new WebMenu
                          {
                              Title = String.IsNullOrEmpty(workflowMenu.Title) ? "----" : workflowMenu.Title,
                              Categories = categories,
                              RootItems = rootItems,
                              Size = size,
                              Id = workflowMenu.Identifier.ToString()
                          };
        }

        
        /// <summary>
        /// Set only in the constructor, which rejects null for either factory.
        /// </summary>
        readonly IWebMenuCategoryFactory _webMenuCategoryFactory;
        readonly IWebMenuWorkflowItemFactory _webMenuWorkflowItemFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebMenuFactory"/> class.
        /// </summary>
        /// <param name="webMenuCategoryFactory">The web menu category factory.</param>
        /// <param name="webMenuWorkflowItemFactory">The web menu workflow item factory.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Is raised when <see cref="IWebMenuCategoryFactory"/> or <see cref="IWebMenuWorkflowItemFactory"/> are null.
        /// </exception>
        public WebMenuFactory(IWebMenuCategoryFactory webMenuCategoryFactory, IWebMenuWorkflowItemFactory webMenuWorkflowItemFactory)
        {
            if (webMenuCategoryFactory == null)
            {
                throw new ArgumentNullException("webMenuCategoryFactory");
            }
            if (webMenuWorkflowItemFactory == null)
            {
                throw new ArgumentNullException("webMenuWorkflowItemFactory");
            }

            _webMenuCategoryFactory = webMenuCategoryFactory;
            _webMenuWorkflowItemFactory = webMenuWorkflowItemFactory;
        }
    }
}
