/*
 * Turns connector configuration subsections into XML and back, and keeps properties marked with
 * PasswordPropertyTextAttribute encrypted only while they are in serialized form. ToXml writes
 * with NetDataContractSerializer, and the serialization callbacks encrypt marked properties just
 * before writing and decrypt them right after, so the object in memory keeps plaintext. The
 * FromXml overloads read with NetDataContractSerializer restricted by ConfigurationBinder and fall
 * back to a plain DataContractSerializer when that throws. Either way, marked properties are
 * decrypted in the deserialization callback. Reading also replaces the authentication
 * configuration from the ConfigurationSubSection namespace with the type of the same name in the
 * ElbeRix.Flow.Connector.Rest assembly, copying three properties by reflection.
 */
using ElbeRix.Cryptography;
using ElbeRix.Flow.Connector.ConfigurationSubSection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// The KnownType list is what lets the DataContractSerializer fallback in FromXml(string)
    /// resolve these three subclasses when the XML root names the base contract.
    /// </summary>
    [DataContract]
    [KnownType(typeof(M3AdvancedConfiguration))]
    [KnownType(typeof(WELTADORDebugConfiguration))]
    [KnownType(typeof(RestConnectorLoggingConfiguration))]

    public abstract class ConnectorConfigurationSubSection : IExtensibleDataObject
    {
        #region Nested serialization / deserialization methods to support passwords and secrets

        /// <summary>
        /// Runs before the members are written and replaces each non-blank marked property with its
        /// AES-encrypted form, using the shared secret from Crypto; null or blank values are
        /// written as they are. Properties are found by reflection over the public properties of
        /// the runtime type, so a subclass only needs the attribute, and each marked property must
        /// accept a string in its setter.
        /// </summary>
        [OnSerializing]
        private void SetValuesOnSerializing(StreamingContext context)
        {
            // Encrypt any passwords / secrets when the object is serialized
            List<PropertyInfo> passwordProperties = this.GetType()
                .GetProperties()
                .Where(p => p.GetCustomAttribute<PasswordPropertyTextAttribute>() != null).ToList();

            foreach (PropertyInfo property in passwordProperties)
            {
                string originalValue = property.GetValue(this)?.ToString() ?? String.Empty;

                if (!String.IsNullOrWhiteSpace(originalValue))
                {
                    string encryptedString = Crypto.EncryptStringAES(originalValue, Crypto.GetSharedSecret(Crypto.SharedSecret.ElbeRixClientSHA1));

                    // Replace actual password
                    property.SetValue(this, encryptedString);
                }
            }
        }

        /// <summary>
        /// Runs after writing and decrypts the same properties again. Without it, each ToXml call
        /// would leave the object holding ciphertext, and a second call would encrypt the
        /// ciphertext again.
        /// </summary>
        [OnSerialized]
        private void SetValuesOnSerialized(StreamingContext context)
        {
            // Decrypt passwords / secrets after serialization
            List<PropertyInfo> passwordProperties = this.GetType()
                .GetProperties()
                .Where(p => p.GetCustomAttribute<PasswordPropertyTextAttribute>() != null).ToList();

            foreach (PropertyInfo property in passwordProperties)
            {
                string originalValue = property.GetValue(this)?.ToString() ?? String.Empty;

                if (!String.IsNullOrWhiteSpace(originalValue))
                {
                    // If decryption throws, the property keeps whatever value it had and the
                    // remaining properties are still processed.
                    try
                    {
                        string decryptedString = Crypto.DecryptStringAES(originalValue, Crypto.GetSharedSecret(Crypto.SharedSecret.ElbeRixClientSHA1));

                        // Replace encrypted password
                        property.SetValue(this, decryptedString);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Runs once the object is fully read by either serializer in FromXml, and turns each
        /// non-blank marked property back into plaintext.
        /// </summary>
        [OnDeserialized]
        private void SetValuesOnDeserialized(StreamingContext context)
        {
            // Decrypt passwords / secrets after deserialization
            List<PropertyInfo> passwordProperties = this.GetType()
                .GetProperties()
                .Where(p => p.GetCustomAttribute<PasswordPropertyTextAttribute>() != null).ToList();

            foreach (PropertyInfo property in passwordProperties)
            {
                string encryptedValue = property.GetValue(this)?.ToString() ?? String.Empty;

                if (!String.IsNullOrWhiteSpace(encryptedValue))
                {
                    // A value that fails to decrypt is left as read rather than stopping
                    // deserialization.
                    try
                    {
                        string decryptedString = Crypto.DecryptStringAES(encryptedValue, Crypto.GetSharedSecret(Crypto.SharedSecret.ElbeRixClientSHA1));

                        // Replace encrypted password
                        property.SetValue(this, decryptedString);
                    }
                    catch { }
                }
            }
        }

        #endregion

        /// <summary>
        /// Get config object from tag and xml.
        /// </summary>
        public static ConnectorConfigurationSubSection FromXml(string tag, string xml)
        {
            // With no XML there is nothing to read, so the tag alone picks the type and a default
            // instance is returned.
            if (string.IsNullOrWhiteSpace(xml))
            {
                // xml is empty. Create empty config object based on tag.
                switch (tag)
                {
                    // Three tags map straight to types in this assembly. The two REST tags are
                    // rewritten to assembly-qualified names in ElbeRix.Flow.Connector.Rest and
                    // created below, and any other tag is taken as a type name itself.
                    case "m3AdvancedConfig":
                        return new ElbeRix.Flow.Connector.ConfigurationSubSection.M3AdvancedConfiguration();
                    case "weltadorApiDebugSettings":
                        return new ElbeRix.Flow.Connector.ConfigurationSubSection.WELTADORDebugConfiguration();
                    case "restConnectorLoggingConfiguration":
                        return new ElbeRix.Flow.Connector.ConfigurationSubSection.RestConnectorLoggingConfiguration();
                    case "restConnectorAuthentication":
                        tag = "ElbeRix.Flow.Connector.Rest.RestConnectorAuthenticationConfiguration, ElbeRix.Flow.Connector.Rest";
                        break;
                    case "restConnectorGlobalParameters":
                        tag = "ElbeRix.Flow.Connector.Rest.RestConnectorGlobalParameterConfiguration, ElbeRix.Flow.Connector.Rest";
                        break;
                }

                try
                {
                    // Type.GetType with false returns null for an unknown name, CreateInstance
                    // then throws, and the exception lands on the InvalidOperationException below.
                    // A type that exists but is not a subsection gives null from the as-cast
                    // instead.
                    return Activator.CreateInstance(Type.GetType(tag, false)) as ConnectorConfigurationSubSection;
                }
                catch { }

                throw new InvalidOperationException("xml cannot be empty if tag is unknown");
            }

            // Use uniform FromXml on config.
            ConnectorConfigurationSubSection returnValue = FromXml(xml);

            // The fallback path of FromXml(string) returns without converting the authentication
            // configuration, so the same swap is applied here.
            if (returnValue is ConfigurationSubSection.RestConnectorAuthenticationConfiguration restAuthenticationConfig)
            {
                // Move settings to our configuration types.
                Type targetType = Type.GetType("ElbeRix.Flow.Connector.Rest.RestConnectorAuthenticationConfiguration, ElbeRix.Flow.Connector.Rest");
                ConnectorConfigurationSubSection target = Activator.CreateInstance(targetType) as ConnectorConfigurationSubSection;

                // Only Username, Password and AllowAnyServerCertificate are carried over, and the
                // target type must expose them as writable properties. Password arrives already
                // decrypted by the source object's OnDeserialized callback.
                targetType.GetProperty("Username").SetValue(target, restAuthenticationConfig.Username);
                targetType.GetProperty("Password").SetValue(target, restAuthenticationConfig.Password);
                targetType.GetProperty("AllowAnyServerCertificate").SetValue(target, restAuthenticationConfig.AllowAnyServerCertificate);

                returnValue = target;
            }

            return returnValue;
        }

        /// <summary>
        /// Get config object from xml.
        /// </summary>
        public static ConnectorConfigurationSubSection FromXml(string xml)
        {
            // Unlike the generic overload, this one has no type to default to, so empty input
            // throws.
            if (String.IsNullOrWhiteSpace(xml))
            {
                throw new InvalidOperationException("xml cannot be empty");
            }
            ConnectorConfigurationSubSection returnValue;
            try
            {
                // The binder checks every type named in the XML through IsAllowedType. Simple
                // assembly style lets the assembly used on reading differ from the one used on
                // writing.
                NetDataContractSerializer oSerializer = new NetDataContractSerializer();
                oSerializer.Binder = new ConfigurationBinder();

                oSerializer.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;

                using (MemoryStream input = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                {
                    input.Position = 0;
                    returnValue = oSerializer.ReadObject(input) as ConnectorConfigurationSubSection;
                }

                if (returnValue is RestConnectorAuthenticationConfiguration restAuthenticationConfig)
                {
                    // Move settings to our configuration types.
                    Type targetType = Type.GetType("ElbeRix.Flow.Connector.Rest.RestConnectorAuthenticationConfiguration, ElbeRix.Flow.Connector.Rest");
                    ConnectorConfigurationSubSection target = Activator.CreateInstance(targetType) as ConnectorConfigurationSubSection;

                    targetType.GetProperty("Username").SetValue(target, restAuthenticationConfig.Username);
                    targetType.GetProperty("Password").SetValue(target, restAuthenticationConfig.Password);
                    targetType.GetProperty("AllowAnyServerCertificate").SetValue(target, restAuthenticationConfig.AllowAnyServerCertificate);

                    returnValue = target;
                }

                return returnValue;
            }
            catch (Exception)
            {
                // Try to use old serialization mode
                DataContractSerializer oSerializer = new DataContractSerializer(typeof(ConnectorConfigurationSubSection));

                // Any failure above, including a type rejected by the binder or an assembly that
                // cannot be loaded, lands here, and the XML is read again as a plain data contract
                // of the base type. If this read also fails, its exception reaches the caller.
                using (MemoryStream input = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                {
                    input.Position = 0;
                    return oSerializer.ReadObject(input) as ConnectorConfigurationSubSection;
                }
            }
        }

        /// <summary>
        /// Get config object of type T from xml.
        /// </summary>
        public static T FromXml<T>(string xml) where T : ConnectorConfigurationSubSection
        {
            // Empty input yields a default T rather than an exception.
            if (String.IsNullOrWhiteSpace(xml))
            {
                return Activator.CreateInstance<T>();
            }

            try
            {
                NetDataContractSerializer oSerializer = new NetDataContractSerializer();
                oSerializer.Binder = new ConfigurationBinder();

                oSerializer.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;

                using (MemoryStream input = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                {
                    input.Position = 0;
                    ConnectorConfigurationSubSection returnValue = oSerializer.ReadObject(input) as ConnectorConfigurationSubSection;

                    if (returnValue is RestConnectorAuthenticationConfiguration restAuthenticationConfig)
                    {
                        // Move settings to our configuration types.
                        Type targetType = Type.GetType("ElbeRix.Flow.Connector.Rest.RestConnectorAuthenticationConfiguration, ElbeRix.Flow.Connector.Rest");
                        ConnectorConfigurationSubSection target = Activator.CreateInstance(targetType) as ConnectorConfigurationSubSection;

                        targetType.GetProperty("Username").SetValue(target, restAuthenticationConfig.Username);
                        targetType.GetProperty("Password").SetValue(target, restAuthenticationConfig.Password);
                        targetType.GetProperty("AllowAnyServerCertificate").SetValue(target, restAuthenticationConfig.AllowAnyServerCertificate);

                        returnValue = target;
                    }

                    // The cast gives null when the XML holds a subsection of another type,
                    // including when the swap above produced the Rest type and T differs from it.
                    return returnValue as T;
                }
            }
            catch (Exception)
            {
                // Try to use old serialization type
                DataContractSerializer oSerializer = new DataContractSerializer(typeof(T));
                using (MemoryStream input = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                {
                    input.Position = 0;
                    return oSerializer.ReadObject(input) as T;
                }
            }
        }

        /// <summary>
        /// Get xml representation of config object.
        /// </summary>
        public string ToXml()
        {
            // Writing triggers OnSerializing and OnSerialized, so marked properties appear
            // encrypted only in the returned XML. The type and assembly names written here are
            // what ConfigurationBinder checks on reading.
            NetDataContractSerializer oSerializer = new NetDataContractSerializer();

            using (MemoryStream memoryStream = new MemoryStream())
            {
                oSerializer.WriteObject(memoryStream, this);
                // return the xml string representation of the object
                return System.Text.Encoding.UTF8.GetString(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// Used only on reading: each type named in the XML is loaded from its named assembly and
        /// rejected with a SerializationException unless IsAllowedType accepts it. That exception
        /// sends FromXml to its fallback.
        /// </summary>
        private sealed class ConfigurationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Assembly.Load(assemblyName).GetType(typeName, false);
                if (type == null || !IsAllowedType(type))
                {
                    throw new SerializationException("Type is not permitted in configuration: " + typeName);
                }
                return type;
            }
        }

        /// <summary>
        /// Accepts arrays whose element type is allowed, closed generics whose definition and every
        /// argument are allowed, common value types, string, and any non-delegate type in a
        /// namespace starting with ElbeRix. For example, List&lt;string&gt; passes because
        /// List&lt;&gt; is in the final list and string is allowed. Dictionary&lt;string, Uri&gt;
        /// fails on Uri, whose System namespace matches none of the rules.
        /// </summary>
        private static bool IsAllowedType(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowedType(type.GetElementType());
            }
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                return IsAllowedType(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsAllowedType);
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid))
            {
                return true;
            }
            if (type.Namespace != null && type.Namespace.StartsWith("ElbeRix", StringComparison.Ordinal) && !typeof(Delegate).IsAssignableFrom(type))
            {
                return true;
            }
            // The open definitions are only reached through the generic branch above; a closed
            // type such as List<int> never equals them.
            return type == typeof(List<>) || type == typeof(Dictionary<,>) || type == typeof(KeyValuePair<,>) || type == typeof(Nullable<>);
        }

        /// <summary>
        /// Snapshot of internal state that is specific to the config object
        /// </summary>
        [Browsable(false)]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
