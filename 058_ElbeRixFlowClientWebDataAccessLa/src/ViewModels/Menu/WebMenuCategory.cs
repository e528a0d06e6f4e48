/*
 * Titled group of menu items, as listed in WebMenu.Categories.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu
{
    public class WebMenuCategory
    {
        public String Title { get; set; }
        public List<WebMenuItem> Items { get; set; }
    }
}
