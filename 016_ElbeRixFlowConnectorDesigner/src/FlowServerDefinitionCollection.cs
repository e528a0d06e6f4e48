/*
 * Keeps a persistent set of flow server definitions in one directory. Each entry's connector
 * package is stored there as a file with a GUID name, and an Index.xml file lists all entries as
 * XML. The constructor loads the index, or deletes the directory's files when the index is
 * missing, and every import, update or remove rewrites the whole index from the in-memory list.
 * Packages are downloaded from the server's GetConnectors endpoint for one environment name.
 * Changes to the list and the index are made under a shared lock object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;
using ElbeRix.Common;
using ElbeRix.Flow.Connector.Util;

namespace ElbeRix.Flow.Connector.Designer
{
    public class FlowServerDefinitionCollection
    {
        /// <summary>
        /// Holds Index.xml and the package files, and each entry's PackageFileName is resolved
        /// against it.
        /// </summary>
        readonly DirectoryInfo rootDirectory;
        /// <summary>
        /// Mirrors the index: WriteServerDefinitions serializes this list in its current order.
        /// </summary>
        List<FlowServerDefinition> servers;
        /// <summary>
        /// Guards changes to servers and the index writes that follow them.
        /// </summary>
        object sync = new object();

        public FlowServerDefinitionCollection( DirectoryInfo rootDirectory )
        {
            if( rootDirectory == null )
                throw new ArgumentNullException( "rootDirectory" );

            this.rootDirectory = rootDirectory;
            servers = new List<FlowServerDefinition>();

            // There are three start states: a missing directory is created empty, a directory
            // without an index has its top-level files deleted because no package can be matched
            // to an entry, and a directory with an index is loaded.
            if( rootDirectory.Exists )
            {
                FileInfo indexFile = IndexFileInfo;

                if( !indexFile.Exists )
                {
                    // Inconsistent collection. We delete all files
                    foreach( FileInfo fileInfo in rootDirectory.EnumerateFiles().ToArray() )
                        fileInfo.Delete();
                }
                else
                    servers = ReadServerDefinitionsIgnoringErrors( indexFile, rootDirectory );
            }
            else
                rootDirectory.Create();
        }

        public async Task ImportAsync( string serverAddress, string environmentName )
        {
            // Servers are checked twice for duplicates: first by address, then by the ID the
            // server reports. For example, the same server reached through a second host name with
            // the same environment is still rejected.
            if( Contains( serverAddress, environmentName ) )
                throw new ArgumentException( "The given server has already been imported." );

            // Calls the server's GetServerId endpoint with a 30 second timeout, and any HTTP
            // failure propagates before anything is written to disk.
            string serverId = await FlowServerUtil.GetServerId( serverAddress );
            if( servers.Any( s => s.ServerId == serverId && s.EnvironmentName == environmentName ) )
                throw new ArgumentException( "The given server has already been imported." );

            using( HttpClient httpClient = new HttpClient() )
            {
                var uriBuilder = new UriBuilder( serverAddress + "/api/ConnectorConfiguration/GetConnectors" );
                var queryParams = HttpUtility.ParseQueryString( uriBuilder.Query );
                queryParams[ "environmentName" ] = environmentName;
                uriBuilder.Query = queryParams.ToString();

                using( HttpResponseMessage response = await httpClient.GetAsync( uriBuilder.Uri ) )
                    if( response.IsSuccessStatusCode )
                    {
                        using( Stream stream = await response.Content.ReadAsStreamAsync() )
                        {
                            // The GUID name keeps package files distinct, and storing it in the
                            // definition links the index entry to its file.
                            string packageFileName = Guid.NewGuid().ToString();
					        FileInfo fileInfoToDelete = rootDirectory.EnumerateFiles().FirstOrDefault( f => f.Name == packageFileName );
					        if( fileInfoToDelete != null )
                                fileInfoToDelete.Delete();
                            FileInfo packageFileInfo = new FileInfo( Path.Combine( rootDirectory.FullName, packageFileName ) );

                            using( FileStream packageFileStream = packageFileInfo.Create() )
                                stream.CopyTo( packageFileStream );
                            
					        // The saved file is parsed, and its connector configurations and
					        // custom properties are copied into the new definition, which is
					        // stamped with the local import time.
					        var flowConnectorPackage = new FlowConnectorPackage( packageFileInfo ); 
                            FlowServerDefinition flowServerDefinition = new FlowServerDefinition( serverId, serverAddress, environmentName, packageFileName, DateTime.Now, flowConnectorPackage.ConnectorConfigurations, flowConnectorPackage.EnvironmentCustomProperties, flowConnectorPackage.UserCustomProperties );
                        
                            // Adding and rewriting together under the lock keeps the index file
                            // matched to the list.
                            lock( sync )
                            {
                                servers.Add( flowServerDefinition );
						        WriteServerDefinitions( IndexFileInfo, servers );
                            }
                        }
                    }
                    else
                        throw new Exception();
            }
        }

        /// <exception cref="ArgumentException"></exception>
        public FlowServerDefinition Get( string serverAddress, string environmentName )
        {
            // Contains takes the same lock again, which is allowed because C# locks are reentrant.
            // Matching compares address and environment with exact string equality.
            lock( sync )
            {
                if( Contains( serverAddress, environmentName ) )
                    return servers.First( s => s.Address == serverAddress && s.EnvironmentName == environmentName );
                else
                    throw new ArgumentException( "The given server is not a part of the FlowServerDefinitionCollection object" );
            }
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so callers see later additions and
        /// removals.
        /// </summary>
        public IEnumerable<FlowServerDefinition> Servers => servers;
        public bool Contains( string serverAddress, string environmentName )
        {
            lock( sync )
                return servers.Any( s => s.Address == serverAddress && s.EnvironmentName == environmentName );
        }

        /// <summary>
        /// Updates FlowServerDefinition object by downloading the latest package file from its server,
        /// replacing the physical file.
        /// </summary>
        public async Task UpdateAsync( FlowServerDefinition flowServer )
        {
            // List.Contains decides membership with the equality FlowServerDefinition provides.
            if( !servers.Contains( flowServer ) )
                throw new ArgumentException( "The FlowServerDefinition object is not a part of the collection." );

            using( HttpClient httpClient = new HttpClient() )
            {
                var uriBuilder = new UriBuilder( flowServer.Address + "/api/ConnectorConfiguration/GetConnectors" );
                var queryParams = HttpUtility.ParseQueryString( uriBuilder.Query );
                queryParams[ "environmentName" ] = flowServer.EnvironmentName;
                uriBuilder.Query = queryParams.ToString();

                using( HttpResponseMessage response = await httpClient.GetAsync( uriBuilder.Uri ) )
                    if( response.IsSuccessStatusCode )
                    {
                        using( Stream stream = await response.Content.ReadAsStreamAsync() )
                        {
                            // First download to temporary package stream...
                            string packageFileName = Guid.NewGuid().ToString();
                            FileInfo fileInfoToDelete = rootDirectory.EnumerateFiles().FirstOrDefault( f => f.Name == packageFileName );
                            if( fileInfoToDelete != null )
                                fileInfoToDelete.Delete();
                            var packageFileInfo = new FileInfo( Path.Combine( rootDirectory.FullName, packageFileName ) );

                            using( FileStream packageFileStream = packageFileInfo.Create() )
                                stream.CopyTo( packageFileStream );

                            // Then update FlowServer from the temporary package file
                            // This is to ensure that the server definition can be recovered  
                            var flowConnectorPackage = new FlowConnectorPackage( packageFileInfo );
                            try
                            {
                                // The order keeps the entry recoverable. The old file name is
                                // captured first, then the definition is switched to the new file,
                                // then the index is rewritten, and only after that is the old file
                                // deleted. A failure before the delete leaves the old package on
                                // disk.
                                lock( sync )
                                {
                                    FileInfo previousPackageFileInfo = new FileInfo( Path.Combine( rootDirectory.FullName, flowServer.PackageFileName ) );
                                    flowServer.UpdateFromPackageFile( packageFileName, rootDirectory );
                                    WriteServerDefinitions( IndexFileInfo, servers );
                                    if( previousPackageFileInfo.Exists )
                                        previousPackageFileInfo.Delete();
                                }
                            }
                            catch
                            {
                                // The new download is deleted only if the definition still names
                                // the old file. Once the definition points at the new name, that
                                // file is kept, because the entry or the index may already refer
                                // to it.
                                if( flowServer.PackageFileName != packageFileName )
                                    packageFileInfo.Delete();
                                throw;
                            }
                        }
                    }
                    else
                        throw new Exception( $"{response.ReasonPhrase} (Error code: {(int)response.StatusCode})" );
            }
        }

        /// <summary>
        /// Removes the given FlowServerDefinition from the index as well as from the file system.
        /// If the given flowServer is not part of the collection, an exception will be thrown.
        /// </summary>
        public void Remove( FlowServerDefinition flowServer )
        {
            // The package file is deleted before the entry is dropped and the index rewritten, and
            // a file that is already missing is tolerated.
            lock( sync )
                if( servers.Contains( flowServer ) )
                {
                    var physicalFileInfo = new FileInfo( Path.Combine( rootDirectory.FullName, flowServer.PackageFileName ) );
                    if( physicalFileInfo.Exists )
                        physicalFileInfo.Delete();

                    servers.Remove( flowServer );
                    WriteServerDefinitions( IndexFileInfo, servers );
                }
                else
                    throw new ArgumentException( "The given server is not a part of the FlowServerDefinitionCollection object" );
        }

        /// <summary>
        /// A new FileInfo is built on each access, so Exists reflects the disk at that moment.
        /// </summary>
        FileInfo IndexFileInfo => new FileInfo( Path.Combine( rootDirectory.FullName, "Index.xml" ) );

        /// <summary>
        /// Any failure to open or parse the file yields an empty or partial list, and each child of
        /// the root element that fails to parse is skipped while the rest are kept.
        /// </summary>
        static List<FlowServerDefinition> ReadServerDefinitionsIgnoringErrors( FileInfo indexFile, DirectoryInfo packageDirectory )
        {
            List<FlowServerDefinition> servers = new List<FlowServerDefinition>();
            try
            {
                using( FileStream stream = indexFile.OpenRead() )
                {
                    XDocument doc = XDocument.Load( stream );

                    foreach( XElement serverEl in doc.Root.Elements() )
                        try
                        {
                            servers.Add( FlowServerDefinition.FromXml( serverEl, packageDirectory ) );
                        }
                        catch { }
                }
            }
            catch { }

            return servers;
        }

        /// <summary>
        /// Writes a "servers" root with one child per definition, and Save replaces any existing
        /// file.
        /// </summary>
        static void WriteServerDefinitions( FileInfo indexFile, IEnumerable<FlowServerDefinition> servers )
        {
            var doc = new XDocument(
                new XElement( "servers", 
                    servers.Select( s => s.ToXml() ) ) );

            doc.Save( indexFile.FullName );
        }
    }
}
