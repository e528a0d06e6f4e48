/*
 * Titled group of selectable list rows; the constructor copies the given sequence into a new list
 * with ToList, so a null sequence throws.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    public class WebListRowGroup
    {
        public string Text { get; set; }
        public List<WebSelectableListRow> Rows { get; set; }
        public WebListRowGroup(IEnumerable<WebSelectableListRow> rows, string text)
        {
            this.Rows = rows.ToList();
            this.Text = text;
        }
    }
}
