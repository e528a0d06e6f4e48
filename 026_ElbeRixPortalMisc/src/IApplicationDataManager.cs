namespace ElbeRix.Portal.Misc
{
    /// <summary>
    /// The web app's data folder (App_Data), which migrations write files into.
    /// </summary>
    public interface IApplicationDataManager
    {
        void CreateApplicationDataFolder();

        string GetApplicationDataFolderAbsolutePath();
    }
}
