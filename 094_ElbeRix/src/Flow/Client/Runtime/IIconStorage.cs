using ElbeRix.Framework.Communication;

namespace ElbeRix.Flow.Client.Runtime
{
	/// <summary>
	/// The icons in the job menu and the job list form are picked up this way.
	/// </summary>
	public interface IIconStorage
	{
		/// <summary>
		/// The pixel size used when icons are fetched and looked up.
		/// </summary>
		int IconSize { get; set; }

		/// <summary>
		/// Retrieves a icon picture path.
		/// </summary>
		/// <param name="iconName">Icon name (not path); usually the icons follow workflow execution names in a menu</param>
		string GetNativeIconPath(string iconName, float scale);

		/// <summary>
		/// Checks if an icon exists in the file system.
		/// </summary>
		/// <param name="iconName">Icon name (not path); usually the icons follow workflow execution names in a menu</param>
		bool Exists(string iconName, float scale);

		/// <summary>
		/// Fetches the icon through the remote channel and stores it in the file system.
		/// </summary>
		/// <param name="iconName">Icon name (not path); usually the icons follow workflow execution names in a menu</param>
		void FetchIcon(string iconName, IRemoteChannel remoteChannel, float scale);
	}
}
