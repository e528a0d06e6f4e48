/*
 * Control view model carrying a list of file references, which the constructor starts as an empty
 * list rather than null.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class CameraInputControl : WebBaseControl
    {
        public List<WebFileReference> FileReferences { get; set; }

        public CameraInputControl() : base()
        {
            this.FileReferences = new List<WebFileReference>();
        }
    }
}
