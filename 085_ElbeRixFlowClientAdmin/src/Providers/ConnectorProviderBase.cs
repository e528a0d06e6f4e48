/*
 * Shared base for connector providers. It supplies a throwing wrapper over the subclass's
 * null-returning name lookup, and a helper that passes every encrypted configuration value through
 * a callback. It also provides a decryption routine whose results are cached in a static map
 * shared by all provider instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.UI;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Cryptography;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client.Admin.Providers
{
    public abstract class ConnectorProviderBase
    {
        #region Methods

        public abstract IFlowConnector GetConnectorByInstanceNameOrNull(string connectorInstanceName);

        /// <summary>
        /// Works on a copy, so the caller's dictionary is left untouched. Only keys the connector
        /// declares as Encrypted and that are present in the configuration go through the callback.
        /// </summary>
        protected static IDictionary<string, string>
            ProcessConfiguration(IFlowConnector connector, IDictionary<string, string> configuration,
                Func<string, string> processCallback)
        {
            var result = new Dictionary<string, string>(configuration);
            var encryptedKeys = connector.ConfigurationKeys.Where(key => key.Type == ConnectorConfigurationKey.DataType.Encrypted);

            foreach (var key in encryptedKeys)
            {
                if (result.ContainsKey(key.Key))
                {
                    string value = processCallback(result[key.Key]);
                    // A null or empty callback result keeps the original value. A value that fails
                    // to decrypt therefore stays in its encrypted form.
                    if (!String.IsNullOrEmpty(value))
                        result[key.Key] = value;
                }
            }

            return result;
        }

        #endregion

        #region Value passwords caching methods

        private static readonly object ConnectorPasswordCacheLock = new object();

        /// <summary>
        /// Keyed by the encrypted text and never cleared, so each distinct ciphertext is decrypted
        /// at most once per process.
        /// </summary>
        private static readonly Dictionary<string, string> ConnectorPasswordCache = new Dictionary<string, string>();

        protected string DecryptConnectorPasswordOrNull(string encrypted)
        {
            if (encrypted == null)
                return null;

            lock (ConnectorPasswordCacheLock)
            {
                // The lookup and the Add happen under one lock, so concurrent callers cannot add
                // the same key twice.
                if (ConnectorPasswordCache.TryGetValue(encrypted, out var result))
                    return result;

                result = Crypto.DecryptStringAESOrNull(encrypted,
                    Crypto.GetSharedSecret(Crypto.SharedSecret.Connector));
                // Failed decryptions are cached as null too, so later calls return null without
                // retrying.
                ConnectorPasswordCache.Add(encrypted, result);
                return result;
            }
        }

        #endregion

        #region Facade methods

        /// <summary>
        /// Turns the null result of the subclass lookup into a ProgrammerSanityException that names
        /// the instance.
        /// </summary>
        public IFlowConnector GetConnectorByInstanceName(string connectorInstanceName)
        {
            var connector = this.GetConnectorByInstanceNameOrNull(connectorInstanceName);
            if (connector == null)
                throw new ProgrammerSanityException("Cannot create connector " + connectorInstanceName + ".");
            return connector;
        }

        #endregion
    }
}
