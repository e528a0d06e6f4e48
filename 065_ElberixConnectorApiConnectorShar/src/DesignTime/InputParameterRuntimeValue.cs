/*
 * Data contract for one input parameter's configured value, nested through ComplexContent for
 * structured inputs and found by position or by identifier. Its serialization callbacks keep
 * protected constant values encrypted only in the written data: the value is encrypted just before
 * writing, decrypted right after writing, and decrypted after reading. InputParameter is not
 * serialized, so it is null on a deserialized object until something sets it.
 */
using System.Collections.Generic;
using System.Linq;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.Utility;

namespace Elberix.Connector.ApiConnector.Shared.DesignTime
{
    using System.Runtime.Serialization;

    [DataContract(IsReference = true, Namespace = "http://elberix.se/connector/service/execution/1.0")]
    public class InputParameterRuntimeValue : IExtensibleDataObject
    {
        /// <summary>
        /// Key passed to both Cryptography calls; the write and read hooks must use the same key
        /// for a protected value to round-trip.
        /// </summary>
        private const string ProtectionKey = "<encryption-key-placeholder>";

        #region Properties

        /// <summary>
        ///     The identifier for the parameter.
        /// </summary>
        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public List<InputParameterRuntimeValue> ComplexContent { get; set; } = new List<InputParameterRuntimeValue>();

        public InputParameterRuntimeValue this[int i] => this.ComplexContent[i];

        /// <summary>
        /// Matches Identifier first and falls back to Name; First throws InvalidOperationException
        /// when neither matches, and a child whose Identifier is null matches a null argument.
        /// </summary>
        public InputParameterRuntimeValue this[string identifier]
        {
            get
            {
                return this.ComplexContent.FirstOrDefault((op) => op.Identifier == identifier) ??
                       this.ComplexContent.First((op) => op.Name == identifier);
            }
        }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///     The mapping expression, if used.
        /// </summary>
        [DataMember]
        public string MappingExpression { get; set; }

        /// <summary>
        /// Indicates what mode the value is for.
        /// </summary>
        [DataMember]
        public RuntimeMode Mode { get; set; }

        /// <summary>
        ///     Constant value or customizing variable/GUID.
        /// </summary>
        [DataMember]
        public string Value { get; set; }

        /// <summary>
        /// Is the value protected as a password?
        /// </summary>
        [DataMember]
        public bool IsProtected { get; set; } = false;

        /// <summary>
        ///     The matching input parameter from parsing.
        /// </summary>
        [IgnoreDataMember]
        public InputParameterMetadata InputParameter { get; set; }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Runs before the object is written. All three hooks test the same condition (protected,
        /// Constant mode, non-blank Value); if they diverged, a Value could be left encrypted in
        /// memory or decrypted twice.
        /// </summary>
        [OnSerializing]
        void SetValuesOnSerializing(StreamingContext context)
        {
            if (this.IsProtected && this.Mode == RuntimeMode.Constant && !string.IsNullOrWhiteSpace(this.Value))
                this.Value = Cryptography.EncryptStringAES(this.Value, ProtectionKey);
        }

        /// <summary>
        /// Restores the plain Value after writing, so serializing, for example through ToBase64,
        /// does not leave the in-memory object holding the encrypted text.
        /// </summary>
        [OnSerialized]
        void SetValuesOnSerialized(StreamingContext context)
        {
            if (this.IsProtected && this.Mode == RuntimeMode.Constant && !string.IsNullOrWhiteSpace(this.Value))
                this.Value = Cryptography.DecryptStringAES(this.Value, ProtectionKey);
        }

        /// <summary>
        /// Turns the encrypted text read from the stream back into the plain value.
        /// </summary>
        [OnDeserialized]
        void SetValuesOnDeserialized(StreamingContext context)
        {
            if (this.IsProtected && this.Mode == RuntimeMode.Constant && !string.IsNullOrWhiteSpace(this.Value))
                this.Value = Cryptography.DecryptStringAES(this.Value, ProtectionKey);
        }

        #endregion
    }
}
