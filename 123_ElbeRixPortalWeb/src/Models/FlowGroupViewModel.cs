/*
 * Holds a group identified by a Guid Id, with a Name.
 */
using System;
using System.Web;

namespace ElbeRix.Portal.Web.Models
{
    public class FlowGroupViewModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
