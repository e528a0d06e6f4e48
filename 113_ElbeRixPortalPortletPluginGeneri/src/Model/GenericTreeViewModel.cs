/*
 * Carries one tree request: the column names for node id, parent and title, the node to expand or
 * the start value, and variables for parameterization. Session and Query have internal setters
 * only.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DTO.Session;

namespace ElbeRix.Portal.PortletPlugin.GenericTree.Model
{
    public class GenericTreeViewModel
    {
        public int PortletId { get; set; }
        public string Id { get; set; }
        public string StartNodeValue { get; set; }
        public string ParentNode { get; set; }
        public string Node { get; set; }
        public string Title { get; set; }
        public int ConnectorId { get; set; }
        public Dictionary<string, string> GlobalVariables { get; set; }
        internal SessionDto Session { get; set; }
        internal string Query { get; set; }
    }
}
