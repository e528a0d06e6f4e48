using System.Drawing;

namespace ElbeRix.Flow.Connector
{
	/// <summary>
	/// Icons a connector offers the designer's operation tree, by name.
	/// </summary>
	public interface IIconService
	{
		Image GetIcon(string imageName, int width);
	}
}
