/*
 * Header for a workflow: theme color, title, Guid identity and a list of variable name-and-type
 * strings.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Workflows
{
    public class WorkflowHeader
    {
        public string ThemeColor { get; set; }
        
        public string Title { get; set; }
        
        public Guid Identity { get; set; }
        
        public List<string> WorkflowVariablesNameAndType { get; set; }
    }
}
