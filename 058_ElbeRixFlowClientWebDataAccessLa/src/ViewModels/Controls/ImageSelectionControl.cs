/*
 * Image selection view model: an array of selectable image cells, the indices of the selected
 * ones, and a multi-select flag.
 */
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class ImageSelectionControl : WebBaseControl
    {
        public bool MultiSelect { get; set; }
        public WebSelectableImageCell[] Cells { get; set; }
        public Int32[] SelectedIndices { get; set; }
    }
}
