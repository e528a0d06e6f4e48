using System.Drawing;

namespace Elberix.Connector.UI.TaskConfiguration
{
    /// <summary>
    /// Icons a connector offers its editor's operation tree, by name and width.
    /// </summary>
    public interface IIconService
    {
        Image GetIcon(string imageName, int width);
    }
}
