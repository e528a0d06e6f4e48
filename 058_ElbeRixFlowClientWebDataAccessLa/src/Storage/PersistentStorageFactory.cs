/*
 * Creates per-user persistent storage backed by a file store. The store sits in a Session folder
 * under the mapped persistentStorageVirtualPath, in a subfolder named by the lower-cased user
 * name. Create validates the name and the setting, and SetUserRootPath builds and checks the
 * folder path.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Framework;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.DotNet.Storage;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Storage
{
    public static class PersistentStorageFactory
    {
        public static IPersistentStorage Create(HttpContext context, string userName, IWebContextProvider webContextProvider, IConfigurationManager configurationManager, INcLogger logger, bool deferSessionFolderCreation = false)
        {
            if (string.IsNullOrEmpty(userName))
            {
                throw new ArgumentNullOrEmptyException(nameof(userName));
            }

            var serverStoragePath = configurationManager.GetStringSetting("persistentStorageVirtualPath");

            if (serverStoragePath == null)
            {
                throw new ConfigurationErrorsException("Unable to find persistentStorageVirtualPath configuration");
            }

            var mappedServerStoragePath = webContextProvider.MapServerPath(context, serverStoragePath);
            ISectorStore fileStore = new FileStore(SetUserRootPath(userName, mappedServerStoragePath, logger), deferSessionFolderCreation);
            // The second argument is passed as true to the PersistentStorage constructor.
            return new PersistentStorage(fileStore, true);
        }

        /// <summary>
        /// A rooted name is rejected, because Path.Combine would let it replace the base path.
        /// </summary>
        private static string SetUserRootPath(string userName, string serverStorageBasePath, INcLogger logger)
        {
            if (Path.IsPathRooted(userName))
            {
                throw new ArgumentException(nameof(userName));
            }

            // Lower-casing maps "Alice" and "alice" to the same folder.
            var userRootPath = Path.Combine(serverStorageBasePath, "Session", userName.ToLower());
            logger.LogDebug("Web persistent storage, user directory set to path " + userRootPath);

            // If normalising changes the path, the name is rejected. For example, "a\..\b"
            // resolves to a different full path. A base path that is not already full and
            // normalised fails this check for every user.
            if (!Path.GetFullPath(userRootPath).Equals(userRootPath))
            {
                throw new FlowClientUserMessageException("Invalid username or password.");
            }
            return userRootPath;
        }
    }
}
