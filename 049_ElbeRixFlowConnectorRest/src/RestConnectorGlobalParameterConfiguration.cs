/*
 * Holds the list of global parameters that a REST connector edits, and keeps their values
 * encrypted only while they are serialized. Three serialization callbacks share the private list.
 * Before serializing, each non-blank value is encrypted in place with AES under a shared secret.
 * After serializing, those values are decrypted again so the in-memory objects hold plain text.
 * After deserializing, the stored values are decrypted, or an empty list is created if none was
 * stored.
 */
using ElbeRix.Cryptography;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest
{
    public class RestConnectorGlobalParameterConfiguration : ConnectorConfigurationSubSection
    {
        private List<GlobalParameterConfiguration> globalParameters;

        [DisplayName("Edit parameters")]
        [CustomEditor(typeof(GlobalParametersEditor), "", "GlobalParameterConfigurations")]
        public List<GlobalParameterConfiguration> GlobalParameters
        {
            get
            {
                // A null field yields a fresh empty list on each read, so items added to it are
                // lost unless the list is assigned back through the setter.
                return globalParameters ?? new List<GlobalParameterConfiguration>();
            }
            set
            {
                globalParameters = value;
            }
        }

        [OnSerializing]
        void SetValuesOnSerializing(StreamingContext context)
        {
            // Blank or whitespace values are skipped in every callback, so only non-blank values
            // are ever encrypted or decrypted.
            if (globalParameters != null)
            {
                foreach (var item in globalParameters)
                {
                    // encrypt saved values
                    if (!string.IsNullOrWhiteSpace(item.Value))
                    {
                        var encValue = ElbeRix.Cryptography.Crypto.EncryptStringAES(item.Value, Crypto.GetSharedSecret(Crypto.SharedSecret.MigrationTool));
                        // The value is replaced in place, so the live object holds ciphertext
                        // until the OnSerialized callback runs.
                        item.Value = encValue;
                    }
                }
            }
        }

        [OnSerialized]
        void SetValuesOnSerialized(StreamingContext context)
        {
            if (globalParameters != null)
            {
                foreach (var item in globalParameters.Where(k => !string.IsNullOrWhiteSpace(k.Value)))
                {
                    // decrypt saved values
                    try
                    {
                        // If decryption throws, the catch leaves the value as it was and the loop
                        // moves on to the next item.
                        var encValue = ElbeRix.Cryptography.Crypto.DecryptStringAES(item.Value, Crypto.GetSharedSecret(Crypto.SharedSecret.MigrationTool));
                        item.Value = encValue;
                    }
                    catch { }
                }
            }
        }

        [OnDeserialized]
        void SetValuesOnDeserialized(StreamingContext context)
        {
            if (globalParameters == null)
            {
                // Assigning an empty list here means later reads and serialization work on a
                // stored list instead of a throwaway one.
                GlobalParameters = new List<GlobalParameterConfiguration>();
                return;
            }
            else
            {
                foreach (var item in globalParameters.Where(k => !string.IsNullOrWhiteSpace(k.Value)))
                {
                    // decrypt saved values
                    try
                    {
                        // Decryption uses the same shared secret as encryption, so values written
                        // by the serializing callback come back as their earlier text.
                        var encValue = ElbeRix.Cryptography.Crypto.DecryptStringAES(item.Value, Crypto.GetSharedSecret(Crypto.SharedSecret.MigrationTool));
                        item.Value = encValue;
                    }
                    catch { }
                }
            }
        }
    }

    public class GlobalParameterConfiguration
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool IsProtected { get; set; }
        public bool CanBeConfiguredInTask { get; set; }
        public string Value { get; set; }
    }
}
