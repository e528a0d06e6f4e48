/*
 * Grid cell with a current string value and a list of value-list options, which starts empty.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid
{
    public class WebGridValueListCell : WebGridCell
    {
        public string Value { get; set; }
        public List<ValueListOption> Options { get; set; }

        public WebGridValueListCell()
        {
            this.Options = new List<ValueListOption>();
        }
    }
}
