/*
 * Shapes returned by the record view: a Result holds titled Groups of named Columns plus a Total.
 * The constructors start each list empty, so new instances can be added to without null checks.
 */
using System.Collections.Generic;
using System.Web;

namespace ElbeRix.Portal.PortletPlugin.RecordView.Models
{
    public class Column
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class Group
    {
        public string Title { get; set; }
        public List<Column> Columns { get; set; }

        public Group()
        {
            Columns = new List<Column>();
        }
    }

    public class Result
    {
        public List<Group> Groups { get; set; }

        public int Total { get; set; }

        public Result()
        {
            Groups = new List<Group>();
        }
    }
}
