/*
 * Description of a workflow shown in menus: theme colour, icon, title and description, Guid
 * identity and version, the role names allowed to start it, and flags for a running instance,
 * starred and important.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu
{
    public class WebWorkflowHeader
    {
        public String ThemeColor { get; set; }
        public String IconIdentifier { get; set; }
        public String Title { get; set; }
        public Guid Identity { get; set; }
        public Guid Version { get; set; }
        public String Description { get; set; }
        public List<String> RolesWhichCanStartWorkflow { get; set; }
        public bool HasRunningInstance { get; set; }
        public bool IsStarred { get; set; }
        public bool IsImportant { get; set; }
    }
}
