/*
 * POST body that assigns a flow group, identified by Guid, to the listed node ids.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Models
{
    public class GroupDocManViewModel
    {
        public Guid FlowGroupId { get; set; }
        public List<int> NodeIds { get; set; }
    }
}
