/*
 * Holds the settings of an OAuth2 authorization-code flow and keeps ClientSecret encrypted only
 * while the object is being serialized. Serialization callbacks encrypt the secret before writing,
 * restore it afterwards and decrypt it after reading, so the in-memory value stays plain.
 * ToDictionary turns the settings into the key/value form handed out as client credentials, and it
 * encrypts the secret again there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using ElbeRix.Cryptography;

namespace ElbeRix.Flow.Connector.Rest
{

    public class OAuth2AuthorizationCodeConfiguration
    {
        #region publicProps

        public bool Enabled { get; set; }

        public string TokenEndpoint { get; set; }

        public string AuthUrl { get; set; }

        public string ClientId { get; set; }

        [PasswordPropertyText(true)]
        public string ClientSecret { get; set; }

        /// <summary>
        /// Defaults to true, so a code challenge is requested unless it is turned off.
        /// </summary>
        public bool PerformCodeChallenge { get; set; } = true;

        public string ExtraQueryParams { get; set; }

        public string[] Scopes { get; set; }

        [OnSerializing]
        void SetValuesOnSerializing(StreamingContext context)
        {
            // A blank secret is written as it is; only a value with content is encrypted with the
            // connector shared secret.
            if (!string.IsNullOrWhiteSpace(ClientSecret))
            {
                string encrypted = Crypto.EncryptStringAES(ClientSecret,
                    Crypto.GetSharedSecret(Crypto.SharedSecret.Connector));
                ClientSecret = encrypted;
            }
        }

        /// <summary>
        /// Runs after writing and decrypts the secret back to plain text, so the live object stays
        /// usable. If decryption throws, the encrypted text stays in place.
        /// </summary>
        [OnSerialized]
        void SetValuesOnSerialized(StreamingContext context)
        {
            if (ClientSecret == null)
            {
                return;
            }

            try
            {
                string decrypted = Crypto.DecryptStringAES(ClientSecret,
                    Crypto.GetSharedSecret(Crypto.SharedSecret.Connector));
                ClientSecret = decrypted;
            }
            catch (Exception)
            {
            }
        }

        [OnDeserialized]
        void SetValuesOnDeserialized(StreamingContext context)
        {
            try
            {
                string decrypted = Crypto.DecryptStringAES(ClientSecret,
                    Crypto.GetSharedSecret(Crypto.SharedSecret.Connector));
                ClientSecret = decrypted;
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region Construction

        #endregion
        #region Public methods
        /// <summary>
        /// Scopes are joined with spaces, so ["read","write"] becomes "read write", and null gives
        /// an empty string. The challenge flag becomes "True" or "False".
        /// </summary>
        public Dictionary<string, string> ToDictionary() =>
            new Dictionary<string, string>()
            {
                { "grant_type", "authorization_code" },
                { "oauth_token_url", TokenEndpoint },
                { "authority_url", AuthUrl },
                { "scope", Scopes != null ? String.Join(" ", Scopes) : string.Empty },
                { "client_id", ClientId },
                { "client_secret", Crypto.EncryptStringAES(ClientSecret, Crypto.GetSharedSecret(Crypto.SharedSecret.Connector)) },
                { "extra_query_params", ExtraQueryParams },
                { "perform_code_challenge", PerformCodeChallenge.ToString() }
            };
        #endregion
    }
}
