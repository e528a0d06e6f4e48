/*
 * A placeholder child labelled "... loading ..." that gives its parent node an expand marker until
 * the real children load.
 */
using System.Windows.Forms;

namespace Elberix.Connector.UI.ApiConnector.Controls.TreeNodes
{
    public class DummyNode : TreeNode
    {
        public DummyNode()
        {
            Text = " ... loading ...";
            ImageIndex = 3;
            SelectedImageIndex = 3;
        }
    }
}
