/*
 * Moves inline base64 images out of portlet HTML and into files in the application data folder.
 * Every portlet whose content contains "<img" is parsed with HtmlAgilityPack. Each img carrying a
 * data-filename that resolves inside that folder has its payload written to that file, unless the
 * file already exists. Its src is then pointed at /ImageBrowser/Image with the filename, and
 * data-filename is dropped. The re-serialized HTML is saved through the repository.
 */
using System;
using System.IO;
using System.Linq;
using HtmlAgilityPack;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Misc;

namespace ElbeRix.Portal.PortletPlugin.Text.Migrations
{
    public class TextPluginMigration5101To5102 : ITextPluginMigration
    {
        private readonly PortalUnitOfWork _portalUnitOfWork;
        private readonly IApplicationDataManager _applicationDataManager;

        public TextPluginMigration5101To5102(PortalUnitOfWork portalUnitOfWork, IApplicationDataManager applicationDataManager)
        {
            if (portalUnitOfWork == null)
            {
                throw new ArgumentNullException(nameof(portalUnitOfWork));
            }

            if (applicationDataManager == null)
            {
                throw new ArgumentNullException(nameof(applicationDataManager));
            }

            _portalUnitOfWork = portalUnitOfWork;
            _applicationDataManager = applicationDataManager;
        }

        public string MigrationVersion => "5.10.2.0";

        public void Execute()
        {
            var data = _portalUnitOfWork.PortletRepository.Get();

            // The substring test is only a cheap prefilter. Any matching portlet is re-serialized
            // and updated, even if nothing inside it changes.
            var textPortlets = data.Where(x => x.Content != null && x.Content.Contains("<img")).ToList();

            foreach (var portlet in textPortlets)
            {
                var doc = new HtmlDocument();

                doc.LoadHtml(portlet.Content);

                // SelectNodes returns null when no element matches, so an empty sequence stands
                // in.
                foreach (var node in doc.DocumentNode.SelectNodes("//img") ?? Enumerable.Empty<HtmlNode>())
                {
                    var src = node.GetAttributeValue("src", null);

                    var insertedFileName = node.GetAttributeValue("data-filename", null);

                    if (insertedFileName != null)
                    {
                        var dataFolder = _applicationDataManager.GetApplicationDataFolderAbsolutePath();
                        var path = Path.Combine(dataFolder, insertedFileName);

                        // A name such as "../x.png" that resolves outside the folder skips the
                        // node, leaving its src and data-filename untouched.
                        if (!IsInsideFolder(dataFolder, path))
                        {
                            continue;
                        }

                        // Keeps the text after the first comma, so "data:image/png;base64,iVBOR"
                        // yields "iVBOR". With no comma, IndexOf gives -1 and the whole src is
                        // kept.
                        var startIndex = src.IndexOf(",", StringComparison.Ordinal) + 1;
                        var newRenderedImageBase64 = src.Substring(startIndex);
                        node.SetAttributeValue("src", $"/ImageBrowser/Image?path={node.GetAttributeValue("data-filename", null)}");

                        // An existing file is never overwritten, but the src is rewritten anyway.
                        if (!File.Exists(path))
                        {
                            File.WriteAllBytes(path, Convert.FromBase64String(newRenderedImageBase64));
                        }

                        node.Attributes.Remove("data-filename");
                    }
                }

                portlet.Content = doc.DocumentNode.OuterHtml;
                _portalUnitOfWork.PortletRepository.Update(portlet);
            }
        }

        /// <summary>
        /// The trailing separator stops root "C:\data" from matching "C:\data2\x". An empty folder
        /// means the current directory, and the match ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
