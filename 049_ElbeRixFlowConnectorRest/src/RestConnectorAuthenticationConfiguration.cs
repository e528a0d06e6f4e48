/*
 * Holds the authentication settings of a REST connector instance: basic credentials, a certificate
 * flag, API keys and an OAuth2 block. Serialization callbacks encrypt every non-blank API key
 * value before writing and decrypt them after writing, so the live list stays plain. They also
 * decrypt the values again after reading. The OAuth2 block handles its own secret the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ElbeRix.Framework;
using ElbeRix.Cryptography;
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.Rest
{
    public class RestConnectorAuthenticationConfiguration:ConnectorConfigurationSubSection
    {
        #region fields
        /// <summary>
        /// Backing list. The serializing callbacks read it directly, so they never create a list
        /// when none exists.
        /// </summary>
        private List<ApiKeyConfiguration> apiKeys;

        #endregion

        #region privateMethods

        [OnSerializing]
        void SetValuesOnSerializing(StreamingContext context)
        {
            if (apiKeys == null)
            {
                return;
            }

            foreach (ApiKeyConfiguration apiKey in apiKeys)
            {
                // Blank values are skipped, so only keys with content are encrypted.
                if (string.IsNullOrWhiteSpace(apiKey.Value))
                {
                    continue;
                }

                string encrypted = Crypto.EncryptStringAES(apiKey.Value,
                    Crypto.GetSharedSecret(Crypto.SharedSecret.Connector));
                apiKey.Value = encrypted;
            }
        }

        [OnSerialized]
        void SetValuesOnSerialized(StreamingContext context)
        {
            if (apiKeys == null)
            {
                return;
            }

            // Entries that were blank during serializing are skipped here as well. A value that
            // fails to decrypt is kept as it is.
            var encryptedApiKeys = apiKeys.Where(k => string.IsNullOrWhiteSpace(k.Value) == false);
            foreach (ApiKeyConfiguration apiKey in encryptedApiKeys)
            {
                try
                {
                    string decrypted = Crypto.DecryptStringAES(apiKey.Value,
                   Crypto.GetSharedSecret(Crypto.SharedSecret.Connector));
                    apiKey.Value = decrypted;
                }
                catch (Exception)
                {
                }
            }

        }

        [OnDeserialized]
        void SetValuesOnDeserialized(StreamingContext context)
        {
            if (ApiKeys == null)
            {
                ApiKeys = new List<ApiKeyConfiguration>();
                return;
            }

            // Decrypts each non-blank stored value; any value that fails to decrypt stays in the
            // form it was read.
            var encryptedApiKeys = ApiKeys.Where(k => string.IsNullOrWhiteSpace(k.Value) == false);
            foreach (ApiKeyConfiguration apiKey in encryptedApiKeys)
            {
                try
                {
                    string decrypted = Crypto.DecryptStringAES(apiKey.Value,
                        Crypto.GetSharedSecret(Crypto.SharedSecret.Connector));
                    apiKey.Value = decrypted;
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion

        #region publicProps

        [FriendlyName("Username (basic)")]
        [DisplayName("Username (basic)")]
        public string Username { get; set; }

        [FriendlyName("Password (basic)")]
        [DisplayName("Password (basic)")]
        [PasswordPropertyText(true)]
        public string Password { get; set; }

        [FriendlyName("Allow any server certificate (https)")]
        [DisplayName("Allow any server certificate (https)")]
        public bool AllowAnyServerCertificate { get; set; }

        [DisplayName("API Keys")]
        [CustomEditor(typeof(ApiKeyEditor), "", "ApiKeys")]
        public List<ApiKeyConfiguration> ApiKeys
        {
            // Created on first read, so ApiKeys never returns null and callers may add to it
            // directly.
            get => apiKeys ?? (apiKeys = new List<ApiKeyConfiguration>());
            set => apiKeys = value;
        }

        /// <summary>
        /// May stay null when no OAuth2 section is set; RestConnector checks it for null before
        /// use.
        /// </summary>
        [DisplayName("OAuth2 authentication code configuration")]
        [CustomEditor(typeof(OAuth2ConfigurationEditor), "", "Configuration")]
        public OAuth2AuthorizationCodeConfiguration OAuth2AuthorizationCodeConfiguration { get; set; }
        #endregion
    }
}
