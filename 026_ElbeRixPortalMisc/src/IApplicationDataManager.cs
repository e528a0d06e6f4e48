namespace ElbeRix.Portal.Misc
{
    /// <summary>
    /// The web app's data folder (App_Data), which migrations write files into.
    /// The portal's application data folder (uploaded files, images), as the host program keeps it.
    /// </summary>
    public interface IApplicationDataManager
    {
        void CreateApplicationDataFolder();

        string GetApplicationDataFolderAbsolutePath();
    }
}
