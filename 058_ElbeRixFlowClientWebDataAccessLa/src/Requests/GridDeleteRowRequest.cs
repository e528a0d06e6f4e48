/*
 * Body for POST /deleteRow. It locates a grid row by job, control index, step row index and row Id
 * string.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using System;


namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/deleteRow", "POST")]
    public class GridDeleteRowRequest
    {
        public String JobIdentity { get; set; }
        public int ControlIndex { get; set; }
        public int StepRowIndex { get; set; }
        public string Id { get; set; }
    }
}
