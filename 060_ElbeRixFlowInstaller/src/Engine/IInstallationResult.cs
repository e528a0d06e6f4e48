namespace ElbeRix.Flow.Installer.Engine
{
	/// <summary>
	/// After task execution the result of installation(for one component)
	/// </summary>
	public interface IInstallationResult
	{
		/// <summary>
		/// Identifies which component this result belongs to.
		/// </summary>
		PackageType PackageType { get;}
		/// <summary>
		/// The URL where the installed component can be reached.
		/// </summary>
		string ComponentUrl { get; }
		/// <summary>
		/// The application name of the installed component.
		/// </summary>
		string AppName { get; }
	}
}
