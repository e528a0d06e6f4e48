/*
 * Describes one flow menu: identity, name, folder, priority, multilanguage title and role names,
 * with items shown at root level and items grouped in categories. The constructor creates empty
 * RootItems and Categories, while RoleNames starts null.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.MenuConfiguration
{
    public class SharedFlowMenuConfiguration
    {
        public SharedFlowMenuConfiguration()
        {
            RootItems=new List<SharedDesignerMenuItem>();
            Categories=new List<SharedFlowMenuCategory>();
        }
        public Guid Identifier { get; set; }
        public string Name { get; set; }
        public Guid FolderIdentifier { get; set; }
        public int Priority { get; set; }
        public SharedMultilanguageString Title { get; set; }
        public List<string> RoleNames { get; set; }
        public List<SharedDesignerMenuItem> RootItems { get; set; }
        public List<SharedFlowMenuCategory> Categories { get; set; }
    }
}
