namespace Elberix.Flow.Studio.Launcher.Installer
{
    /// <summary>
    /// An installed studio of installed.json: its folder under the studio folder and its version.
    /// </summary>
    public class InstalledVersion
    {
        public string Directory { get; set; }

        public string Version { get; set; }
    }
}
