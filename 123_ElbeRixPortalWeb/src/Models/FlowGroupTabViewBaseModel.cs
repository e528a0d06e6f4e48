/*
 * Pairs an integer id with the Guid of a flow group.
 */
using System;
using System.Web;

namespace ElbeRix.Portal.Web.Models
{
    public class FlowGroupTabViewBaseModel
    {
      #region Properties
      public int Id { get; set; }
      public Guid FlowGroupId { get; set; }
      #endregion
    }
}
