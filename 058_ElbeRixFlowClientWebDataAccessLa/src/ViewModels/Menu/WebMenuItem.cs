/*
 * Menu entry with a Type string, a running flag, a track index, and references to both a workflow
 * header and an inbox.
 */
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu
{
    public class WebMenuItem
    {
        public String Type { get; set; }
        public bool IsRunning { get; set; }
        public WebWorkflowHeader WorkflowHeader { get; set; }
        public WebInboxConfiguration Inbox { get; set; }
        public int TrackIndex { get; set; }
    }
}
