namespace ElbeRix.Portal.Misc
{
    /// <summary>
    /// The portal's application data folder (uploaded files, images), as the host program keeps it.
    /// </summary>
    public interface IApplicationDataManager
    {
        void CreateApplicationDataFolder();

        string GetApplicationDataFolderAbsolutePath();
    }
}
