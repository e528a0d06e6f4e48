/*
 * View model for showing one image, given only by its Uri string.
 */
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class ImageViewerControl : WebBaseControl
    {
        public String Uri { get; set; }
    }
}
