/*
 * Keeps workflow icons as PNG files in a local folder and downloads the ones that are not there
 * yet. The constructor resolves the file store and creates the icon folder. The two GetIconPath
 * overloads turn an icon name, with or without a size, into a native file path. LoadIconsAsync
 * uses the sized overload twice: once to skip icons already on disk, and again to choose where a
 * downloaded image is written. Each icon comes from the server's "icons/geticon" address, and an
 * error on one icon is swallowed so the remaining icons still load.
 */
namespace ElbeRix.Flow.Client.Core.Services
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Cirrious.MvvmCross.Plugins.File;
    using Cirrious.CrossCore;
    using Interfaces;
    using ViewModels.Home;

    public class ClientIconService : IClientIconService
    {
        private readonly string clientRelativePath;
        private readonly IMvxFileStore fileStore;

        public ClientIconService()
        {
            clientRelativePath = Path.Combine("ElbeRix", "Client", "Icons");

            fileStore = Mvx.Resolve<IMvxFileStore>();
            // The folder is created up front so that the writes in LoadIconsAsync have a place to
            // go.
            fileStore.EnsureFolderExists(fileStore.NativePath(clientRelativePath));
        }


        public string GetIconPath(string iconName)
        {
            var relativePath = fileStore.PathCombine(clientRelativePath, iconName + ".png");
            return fileStore.NativePath(relativePath);
        }

        public string GetIconPath(string iconName, int iconSize)
        {
            // Example: name "truck" with size 48 gives "truck-48.png" under ElbeRix/Client/Icons.
            var relativePath = fileStore.PathCombine(clientRelativePath, string.Format("{0}-{1}.png", iconName, iconSize));
            return fileStore.NativePath(relativePath);
        }

        public async Task LoadIconsAsync(System.Collections.Generic.IEnumerable<WorkflowInfoViewModel> workFlows, IFlowClientService clientService, int iconSize)
        {
            using (var httpClient = new HttpClient())
            {
                //load all icons from workflows
                var icons = workFlows.Where(icon => !string.IsNullOrEmpty(icon.IconStringName) && !fileStore.Exists(GetIconPath(icon.IconStringName, iconSize))).ToList();

                // The filter ran once, before any download, so two workflows that share an icon
                // name both pass it and that icon is fetched twice.
                foreach (var workFlow in icons)
                {
                    try
                    {
                        var iconUri = new Uri(new Uri(clientService.ServerAddress), "icons/geticon").AbsoluteUri;

                        // Example: ".../icons/geticon/truck-48". The request has no ".png", unlike
                        // the local file name.
                        var relativeUri = string.Format("{0}/{1}-{2}", iconUri, workFlow.IconStringName, iconSize);
                        // Only the body of a successful response is written to the icon file.
                        var response = await httpClient.GetAsync(relativeUri);

                        byte[] imageData;
                        // On a non-success status nothing is written, so the icon still counts as
                        // missing and is requested again on the next call.
                        if (response.IsSuccessStatusCode && null != (imageData = await response.Content.ReadAsByteArrayAsync()))
                        {
                            var nativePath = GetIconPath(workFlow.IconStringName, iconSize);
                            fileStore.WriteFile(nativePath, imageData);
                        }
                    }
                    catch (Exception)
                    {
                        //skip this icon
                    }
                }
            }
        }
    }
}
