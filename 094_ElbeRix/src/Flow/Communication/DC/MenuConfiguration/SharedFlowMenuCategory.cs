/*
 * Groups menu items under an identified, titled category; the constructor starts Items empty so
 * items can be added without a null check.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.MenuConfiguration
{
    public class SharedFlowMenuCategory
    {
        public SharedFlowMenuCategory()
        {
            Items=new List<SharedDesignerMenuItem>();
        }
        public Guid Identifier { get; set; }
        public SharedMultilanguageString Title { get; set; }
        public List<SharedDesignerMenuItem> Items { get; set; }
    }
}
