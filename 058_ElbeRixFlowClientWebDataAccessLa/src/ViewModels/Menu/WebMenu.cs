/*
 * Menu view model with a title, a list of categories, a separate RootItems list, and size and id
 * strings.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu
{
    public class WebMenu
    {
        public string Title { get; set; }
        public List<WebMenuCategory> Categories { get; set; }
        public List<WebMenuItem> RootItems { get; set; }
        public string Size { get; set; }
        public string Id { get; set; }
    }
}
