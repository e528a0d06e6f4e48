/*
 * Request for generating a web service connector from a WSDL location, with optional credentials
 * for the metadata endpoint. WsdlOptions encrypts the password with AES only while it is being
 * written out. The serializing hook encrypts it, the serialized hook restores plain text in
 * memory, and the deserialized hook decrypts it on the receiving side.
 */
namespace ElbeRix.Flow.ApiConnector.Contracts.GeneratorService
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/compiler/data/1.0")]
    public class WebServiceConnectorGeneratorRequest
    {
        [DataMember]
        public ConnectorProject Project { get; set; }

        [DataMember]
        public String ConnectorName { get; set; }

        [DataMember]
        public string ConnectorTypeName { get; set; }

        [DataMember]
        public WsdlOptions WsdlOptions { get; set; }

        [DataMember]
        public bool RequestCompiledAssembly { get; set; }
    }

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/compiler/data/1.0")]
    public class WsdlOptions
    {
        [DataMember]
        public string WsdlUri { get; set; }

        [DataMember]
        public string MexHttpCredentialUser { get; set; }

        [DataMember]
        public string MexHttpCredentialPassword { get; set; }

        [DataMember]
        public string MexHttpCredentialDomain { get; set; }

        /// <summary>
        /// Runs before writing. A blank or whitespace password is left as is and goes out
        /// unencrypted.
        /// </summary>
        [OnSerializing()]
        private void SetValuesOnSerializing(StreamingContext context)
        {
            if (!string.IsNullOrWhiteSpace(this.MexHttpCredentialPassword))
            {
                this.MexHttpCredentialPassword = ElbeRix.Cryptography.Crypto.EncryptStringAES(this.MexHttpCredentialPassword, ElbeRix.Cryptography.Crypto.GetSharedSecret(ElbeRix.Cryptography.Crypto.SharedSecret.FlowEncryption));
            }
        }

        /// <summary>
        /// Runs after writing and reverses the in-memory change, so the sending object holds plain
        /// text again.
        /// </summary>
        [OnSerialized()]
        private void SetValuesOnSerialized(StreamingContext context)
        {
            if (!string.IsNullOrWhiteSpace(this.MexHttpCredentialPassword))
            {
                this.MexHttpCredentialPassword = ElbeRix.Cryptography.Crypto.DecryptStringAES(this.MexHttpCredentialPassword, ElbeRix.Cryptography.Crypto.GetSharedSecret(ElbeRix.Cryptography.Crypto.SharedSecret.FlowEncryption));
            }
        }

        /// <summary>
        /// On the receiving side the incoming value is the encrypted text, which is decrypted with
        /// the same shared key.
        /// </summary>
        [OnDeserialized()]
        private void SetValuesOnDeserialized(StreamingContext context)
        {
            if (!string.IsNullOrWhiteSpace(this.MexHttpCredentialPassword))
            {
                this.MexHttpCredentialPassword = ElbeRix.Cryptography.Crypto.DecryptStringAES(this.MexHttpCredentialPassword, ElbeRix.Cryptography.Crypto.GetSharedSecret(ElbeRix.Cryptography.Crypto.SharedSecret.FlowEncryption));
            }
        }
    }
}
