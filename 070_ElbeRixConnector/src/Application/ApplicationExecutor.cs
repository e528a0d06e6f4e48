/*
 * Runs named commands of a connector application and tracks the transactions they open. A command
 * name is resolved through ApplicationConfiguration to its command settings and its connector. The
 * connector instance is loaded by reflection on first use and kept in the configuration's cache
 * under a "connector-" key. Each connector implementing ITransactionConnector gets one session per
 * connector name, opened by the first command sent to it and held until Commit, Rollback or
 * Dispose. The executor passes itself to connector calls as the ICommandInventory, so a connector
 * can run other named commands of the same application.
 */
namespace ElbeRix.Connector.Application
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using ElbeRix.Connector.Data;
    using ElbeRix.Connector.Exceptions;

    /// <summary>
    /// Responsible for executing commands inside a ConnectorApplication
    /// </summary>
    public sealed class ApplicationExecutor : ICommandInventory, IDisposable
    {
        /// <summary>
        /// Holds sessions of transactional connectors only; a connector name stays here from its
        /// first command until its session is committed, rolled back or disposed.
        /// </summary>
        private readonly Dictionary<string, IDisposable> _sessionByConnectorName = new Dictionary<string, IDisposable>();
        /// <summary>
        /// Keyed by command name alone, so the metadata returned first for a command is returned
        /// for every later call on this executor, whatever headers are passed.
        /// </summary>
        private readonly Dictionary<string, CommandMetadata> _commandMetadataCache = new Dictionary<string, CommandMetadata>();

        public ApplicationExecutor(ApplicationConfiguration applicationConfiguration)
        {
            this.ApplicationConfiguration = applicationConfiguration;
        }

        public bool HasNonCommitedChanges
        {
            // True as soon as any session is open, even if the commands run in it only read data.
            get { return this._sessionByConnectorName.Any(); }
        }

        public bool CanRollback
        {
            get { return true; }
        }

        private ApplicationConfiguration ApplicationConfiguration { get; set; }

        public void Dispose()
        {
            // Open sessions are disposed without being committed or rolled back first.
            foreach (var sess in this._sessionByConnectorName.Values)
            {
                sess.Dispose();
            }

            this._sessionByConnectorName.Clear();
        }

        /// <summary>
        /// Commits all pending transactions across all loaded connectors in the application
        /// and removes the session objects they may have had.
        /// </summary>
        public void Commit()
        {
            var didCommitFirst = false;
            try
            {
                // Names are copied with ToArray because entries are removed from the dictionary
                // inside the loop.
                foreach (var name in this._sessionByConnectorName.Keys.ToArray())
                {
                    var connector = this.GetConnector(name) as ITransactionConnector;
                    connector.CommitTransaction(this._sessionByConnectorName[name]);
                    didCommitFirst = true;
                    this._sessionByConnectorName.Remove(name);
                }
            }
            catch (Exception e)
            {
                // A failure on the first connector rethrows the original exception with nothing
                // committed. A failure after at least one commit is wrapped in
                // PartialCommitException. For example, with sessions for A and B, if A commits and
                // B throws, A's entry is already removed while B's session stays in the
                // dictionary.
                if (didCommitFirst)
                {
                    throw new PartialCommitException(e);
                }

                throw;
            }
        }

        /// <summary>
        /// Calls Rollback on all loaded connectors which support transactions
        /// and removes the session objects.
        /// </summary>
        public void Rollback()
        {
            // An exception stops the loop and leaves the current and later sessions in the
            // dictionary, so HasNonCommitedChanges stays true.
            foreach (var name in this._sessionByConnectorName.Keys.ToArray())
            {
                var connector = this.GetConnector(name) as ITransactionConnector;
                connector.RollbackTransaction(this._sessionByConnectorName[name]);
                this._sessionByConnectorName.Remove(name);
            }
        }

        public ConnectorOutput ExecuteConnectorCommand(string command, ConnectorInput input)
        {
            // An unknown command throws KeyNotFoundException here, before any connector is loaded
            // or any header is changed.
            var commandConfig = this.ApplicationConfiguration.GetCommandConfiguration(command);
            var connectorConfig = this.ApplicationConfiguration.GetConnectorConfigurationForCommand(command);
            var connector = this.GetConnector(connectorConfig.Name);

            // The debug header goes through bool.Parse, which accepts only true or false in any
            // letter case and throws FormatException otherwise. This runs outside the try, so such
            // an error is not written to the debugger.
            var debug = input.MessageHeaders.ContainsKey("debug") && bool.Parse(input.MessageHeaders["debug"]);
            if (debug)
            {
                Debugger.WriteLine(string.Format("Executing command: {0}", command));
            }

            // The caller's header dictionary is changed in place, so the connector can read which
            // command it is running.
            if (input.MessageHeaders.Keys.Contains("CommandName"))
            {
                input.MessageHeaders["CommandName"] = command;
            }
            else
            {
                input.MessageHeaders.Add("CommandName", command);
            }

            try
            {
                ConnectorOutput output;
                if (connector is ITransactionConnector)
                {
                    var transactionConnector = connector as ITransactionConnector;
                    // The connector's first command begins its session; later ones run in it until
                    // Commit or Rollback.
                    IDisposable session;
                    // The session is stored before the command runs, so if ExecuteCommand throws,
                    // the session stays open for a later Commit or Rollback.
                    if (!this._sessionByConnectorName.TryGetValue(connectorConfig.Name, out session))
                    {
                        session = transactionConnector.BeginTransaction();
                        this._sessionByConnectorName.Add(connectorConfig.Name, session);
                    }
                    output = transactionConnector.ExecuteCommand(commandConfig.ConnectorConfigurationEl, input, this, session);
                }
                else
                {
                    output = connector.ExecuteCommand(commandConfig.ConnectorConfigurationEl, input, this);
                }

                // Output is dumped only when the connector's own output headers ask for debug; the
                // input flag alone does not trigger it.
                if (output.MessageHeaders != null && output.MessageHeaders.ContainsKey("debug") && bool.Parse(output.MessageHeaders["debug"]))
                {
                    Debugger.WriteLine("MessageHeader:");
                    Debugger.WriteDictionary(output.MessageHeaders);
                    Debugger.WriteLine("Output trinket:");
                    Debugger.WriteTrinket(output.Data, null, 0);
                }

                return output;
            }
            catch (Exception e)
            {
                // The exception is logged only when the input asked for debug, and is then
                // rethrown unchanged.
                if (debug)
                {
                    Debugger.WriteException(e, 0);
                }

                throw;
            }
        }

        public CommandMetadata GetCommandMetadata(string commandName, IDictionary<string, string> messageHeaders)
        {
            if (!this._commandMetadataCache.ContainsKey(commandName))
            {
                var commandConfiguration = this.ApplicationConfiguration.GetCommandConfiguration(commandName);
                var connectorConfiguration = this.ApplicationConfiguration.GetConnectorConfigurationForCommand(commandName);
                var connector = this.GetConnector(connectorConfiguration.Name);

                var transactionConnector = connector as ITransactionConnector;

                // Metadata of a transactional connector is read with its current session, which is
                // null when no command has opened one yet; this method never begins a session.
                if (transactionConnector != null)
                {
                    IDisposable session;
                    this._sessionByConnectorName.TryGetValue(connectorConfiguration.Name, out session);
                    this._commandMetadataCache.Add(commandName, transactionConnector.GetCommandMetadata(commandConfiguration.ConnectorConfigurationEl, session, messageHeaders));
                    return this._commandMetadataCache[commandName];
                }

                this._commandMetadataCache.Add(commandName, connector.GetCommandMetadata(commandConfiguration.ConnectorConfigurationEl, messageHeaders));
            }

            return this._commandMetadataCache[commandName];
        }

        Trinket ICommandInventory.ExecuteNamedCommand(string command, Trinket input, IDictionary<string, string> messageHeaders, string sessionId, object hostingServer)
        {
            // Passes null as the third ConnectorInput argument and returns only the output data,
            // so output message headers are not handed back to the calling connector.
            var connectorInput = new ConnectorInput(input, messageHeaders, null, sessionId, hostingServer);
            return this.ExecuteConnectorCommand(command, connectorInput).Data;
        }

        IEnumerable<string> ICommandInventory.GetCommands()
        {
            return this.ApplicationConfiguration.AllCommands;
        }

        /// <summary>
        /// Returns a single, connector instance. If connector doesn't exist in cache
        /// it is loaded and put in cache
        /// </summary>
        private IConnector GetConnector(string name)
        {
            var cache = this.ApplicationConfiguration.Cache;
            // The cache belongs to the configuration and may be supplied from outside, so a
            // connector loaded here is reused by every executor sharing that cache.
            if (!cache.Contains("connector-" + name))
            {
                cache.Set("connector-" + name, LoadConnector(name));
            }

            return cache.Get<IConnector>("connector-" + name);
        }

        private Assembly LoadConnectorAssembly(ConnectorConfiguration connectorConfig)
        {
            // GetFullPath resolves a relative connectors folder against the process's current
            // directory.
            string connectorsDirectoryPath = System.IO.Path.GetFullPath(this.ApplicationConfiguration.ConnectorsFolderPath);
            string assemblyName = System.IO.Path.Combine(connectorsDirectoryPath, connectorConfig.AssemblyName);
            try
            {
                return Assembly.LoadFile(assemblyName);
            }
            catch (System.IO.FileNotFoundException)
            {
                // Only a missing file becomes a PlatformException; other load errors pass up
                // unchanged, and LoadConnector wraps them in turn.
                throw new PlatformException(string.Format("Assembly at '{0}' could not be loaded", assemblyName));
            }
        }

        private IConnector LoadConnector(string name)
        {
            try
            {
                var connectorConfig = this.ApplicationConfiguration.GetConnectorConfiguration(name);
                var typeName = connectorConfig.FullyQualifiedClassName;

                var assembly = this.LoadConnectorAssembly(connectorConfig);

                Type connectorTypeFromAssembly = null;
                try
                {
                    // GetTypes throws ReflectionTypeLoadException when some types cannot be
                    // loaded; the loader messages are then joined one per line.
                    connectorTypeFromAssembly = assembly.GetTypes().FirstOrDefault(t => t.FullName == connectorConfig.FullyQualifiedClassName);
                }
                catch (ReflectionTypeLoadException rtex)
                {
                    throw new PlatformException("Cannot load any types from the assembly: " + rtex.LoaderExceptions.Select(e => e.Message).Aggregate((sum, next) => sum + Environment.NewLine + next));
                }

                if (connectorTypeFromAssembly == null)
                {
                    throw new PlatformException(string.Format("Type '{0}' not found in assembly '{1}'.", typeName, connectorConfig.AssemblyName));
                }

                // GetInterfaces includes interfaces inherited from base types, so the connector
                // may get IConnector through a base class.
                if (!connectorTypeFromAssembly.GetInterfaces().Contains(typeof(IConnector)))
                {
                    throw new PlatformException(string.Format("Type '{0}' does not implement the IConnector interface.", typeName));
                }
                
                // Activator.CreateInstance needs a public parameterless constructor on the
                // connector type.
                var connector = Activator.CreateInstance(connectorTypeFromAssembly) as IConnector;

                // The root element of the connector's settings must be in the namespace the
                // connector reports. Without settings the check is skipped and
                // InitFromConfiguration receives null.
                if (connectorConfig.GlobalConfigurationEl != null && connectorConfig.GlobalConfigurationEl.Name.Namespace != connector.Namespace)
                {
                    throw new PlatformException(string.Format(CultureInfo.InvariantCulture, "The namespace of connector configuration '{0}' ({1}) does not match that of the assembly ({2})", connectorConfig.Name, connectorConfig.GlobalConfigurationEl.Name.Namespace, connector.Namespace));
                }

                connector.InitFromConfiguration(connectorConfig.GlobalConfigurationEl, this.ApplicationConfiguration.ApplicationsFolderPath);

                return connector;
            }
            catch (Exception ex)
            {
                // Every failure, including the PlatformExceptions above, reaches callers as a
                // plain Exception with the connector name appended and the original kept as
                // InnerException.
                throw new Exception(ex.Message + " Connector name: " + name, ex);
            }
        }
    }
}
