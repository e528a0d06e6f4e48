/*
 * Summary of one workflow execution: identifier, workflow header, title, description and last
 * access time.
 */
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu
{
    public class WebExecutionInfo
    {
        public String Identifier { get; set; }
        public WebWorkflowHeader WorkflowHeader { get; set; }
        public String Title { get; set; }
        public String Description { get; set; }
        public DateTime LastAccessed { get; set; }
    }
}
