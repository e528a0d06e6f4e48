/*
 * Defines one menu: identifier, name, folder, priority and title, the role names it is limited to,
 * top-level items and categories, flags to hide it in the portal or client, and the owning
 * application package. RootItems and Categories start empty, while RoleNames is left null.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.MenuConfiguration
{
    public class SharedFlowMenuConfiguration
    {
        public SharedFlowMenuConfiguration()
        {
            RootItems = new List<SharedDesignerMenuItem>();
            Categories = new List<SharedFlowMenuCategory>();
        }

        public Guid Identifier { get; set; }
        public string Name { get; set; }
        public Guid FolderIdentifier { get; set; }
        public int Priority { get; set; }
        public SharedMultilanguageString Title { get; set; }
        public List<string> RoleNames { get; set; }
        public List<SharedDesignerMenuItem> RootItems { get; set; }
        public List<SharedFlowMenuCategory> Categories { get; set; }
        public bool DontShowInPortal { get; set; }
        public bool DontShowInClient { get; set; }
        public Guid ApplicationPackageId { get; set; }
    }
}
