/*
 * Identifies a list of values by Guid and supplies a row filter and global variables for running
 * it.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Execution
{
    public class ListOfValuesExecution
    {
        public Guid Id { get; set; }

        public Dictionary<string, object> RowFilter { get; set; }

        public Dictionary<string, string> GlobalVariables { get; set; }
    }
}
