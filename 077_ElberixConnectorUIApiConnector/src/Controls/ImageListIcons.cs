namespace Elberix.Connector.UI.ApiConnector.Controls
{
	/// <summary>
	/// Indexes of the folder images in the operation tree's image list (imageListTreeIcons).
	/// </summary>
	internal enum ImageListIcons
	{
		FolderClose = 0,
		FolderOpen = 1
	}
}
