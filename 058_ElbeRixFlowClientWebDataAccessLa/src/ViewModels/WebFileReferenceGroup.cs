/*
 * Titled group of file references; the constructor copies the given sequence into a new list with
 * ToList, so a null sequence throws.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    public class WebFileReferenceGroup
    {
        public string Text { get; set; }
        public List<WebFileReference> Rows { get; set; }
        public WebFileReferenceGroup(IEnumerable<WebFileReference> rows, string text)
        {
            this.Rows = rows.ToList();
            this.Text = text;
        }
    }
}
