/*
 * Request body for fetching one record: the query to run, the record's 1-based position, the
 * search, the row filter, the global variables and the groups to fill.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.RecordView.Models
{
    public class RecordViewModel
    {
        public Guid QueryId { get; set; }

        public int StartIndex { get; set; }

        public List<Group> Groups { get; set; }

        public List<SearchPredicateModel> Search { get; set; }

        public Dictionary<string, string> RowFilter { get; set; }

        public Dictionary<string, string> GlobalVariables { get; set; }

        public RecordViewModel()
        {
            // Groups and Search start empty so the controller's SelectMany and Select still work
            // when a request leaves them out.
            Groups = new List<Group>();
            Search = new List<SearchPredicateModel>();
        }
    }
}
