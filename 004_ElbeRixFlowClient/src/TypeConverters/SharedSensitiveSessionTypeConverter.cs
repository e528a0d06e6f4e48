/*
 * Reads and writes the sensitive session record: keys, login, external credentials, OpenID data, a
 * basic user and password, and connector infos. Writing always uses version 4 with every field.
 * Reading dispatches on the stored version tag, so records tagged 1 to 4 all load, and fields a
 * version lacks get defaults. FromJsonV4 reads properties in exactly the order ToJson writes them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Client.TypeConverters
{
    public class SharedSensitiveSessionTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// ToJson writes this tag. Raising it needs a matching case in FromJson, or records
        /// carrying the new tag throw on reading.
        /// </summary>
        private const int VERSION = 4;
        /// <summary>
        /// These short names are the JSON keys in stored records; renaming one means records
        /// already written under the old key are no longer read under it.
        /// </summary>
        private const string SESSION_KEY_NAME = "se";
        private const string SITTING_KEY_NAME = "si";
        private const string LOGIN_KEY = "l";
        private const string EXTERNAL_CREDENTIALS_NAME = "e";
        private const string OPEN_ID_AUTHENTICATION_INFOS_NAME = "oi";
        private const string OPEN_ID_CONFIGURATIONS_NAME = "oc";
        private const string BASIC_USER_KEY_NAME = "abu";
        private const string BASIC_PASS_KEY_NAME = "abp";
        private const string CONNECTOR_CREDENTIAL_INFO = "cci";
        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // The tag is read rather than asserted so that versions 1 to 4 can be dispatched; any
            // other value throws ProgrammerSanityException.
            var version = reader.ReadVersionTag();

            ITypeConvertable result;
            switch (version)
            {
                case 1:
                    result = FromJsonV1(reader, context);
                    break;
                case 2:
                    result = FromJsonV2(reader, context);
                    break;
                case 3:
                    result = FromJsonV3(reader, context);
                    break;
                case 4:
                    result = FromJsonV4(reader, context);
                    break;
                default:
                    throw new ProgrammerSanityException($"Unknown version {version}");
            }

            return new ValueTask<ITypeConvertable>(result);
        }

        /// <summary>
        /// Version 1 yields null OpenID fields, empty basic user and password strings, and no
        /// connector infos.
        /// </summary>
        private ITypeConvertable FromJsonV1(IJsonReader reader, PackingContext context)
        {
            var sessionKey = reader.ReadGuidProperty(SESSION_KEY_NAME);
            var sittingKey = reader.ReadGuidProperty(SITTING_KEY_NAME);
            var login = reader.ReadStringProperty(LOGIN_KEY);
            // A null credential list becomes an empty list; every version does the same.
            var externalCredentials = reader.ReadSerializedObject<List<SharedExternalCredential>>(EXTERNAL_CREDENTIALS_NAME, context) ?? new List<SharedExternalCredential>();
            // Both OpenID values are read with list types under their keys, and the results are
            // not kept.
            reader.ReadSerializedObject<List<SharedOpenIdAuthenticationInfo>>(OPEN_ID_AUTHENTICATION_INFOS_NAME, context);
            reader.ReadSerializedObject<List<SharedOpenIdConfiguration>>(OPEN_ID_CONFIGURATIONS_NAME, context);
            return new SharedSensitiveSession
            {
                SessionKey = sessionKey,
                SittingKey = sittingKey,
                Login = login,
                ExternalCredentials = externalCredentials,
                OpenIdAuthenticationInfoOrNull = null,
                OpenIdConfigurationOrNull = null,
                BasicUser = string.Empty,
                BasicPass = string.Empty,
                ConnectorAuthenticationInfos = new List<SharedConnectorAuthenticationInfo>()
            };
        }

        /// <summary>
        /// Version 2 keeps the OpenID authentication info and configuration as single objects, the
        /// configuration as SharedUltimateOpenIdConfiguration. Basic user, password and connector
        /// infos still default to empty.
        /// </summary>
        private ITypeConvertable FromJsonV2(IJsonReader reader, PackingContext context)
        {
            var sessionKey = reader.ReadGuidProperty(SESSION_KEY_NAME);
            var sittingKey = reader.ReadGuidProperty(SITTING_KEY_NAME);
            var login = reader.ReadStringProperty(LOGIN_KEY);
            var externalCredentials = reader.ReadSerializedObject<List<SharedExternalCredential>>(EXTERNAL_CREDENTIALS_NAME, context) ?? new List<SharedExternalCredential>();
            var openIdAuthenticationInfo = reader.ReadSerializedObject<SharedOpenIdAuthenticationInfo>(OPEN_ID_AUTHENTICATION_INFOS_NAME, context);
            var openIdConfiguration = reader.ReadSerializedObject<SharedUltimateOpenIdConfiguration>(OPEN_ID_CONFIGURATIONS_NAME, context);
            return new SharedSensitiveSession
            {
                SessionKey = sessionKey,
                SittingKey = sittingKey,
                Login = login,
                ExternalCredentials = externalCredentials,
                OpenIdAuthenticationInfoOrNull = openIdAuthenticationInfo,
                OpenIdConfigurationOrNull = openIdConfiguration,
                BasicUser = string.Empty,
                BasicPass = string.Empty,
                ConnectorAuthenticationInfos = new List<SharedConnectorAuthenticationInfo>()
            };
        }

        /// <summary>
        /// Version 3 adds the basic user and password; connector infos remain empty.
        /// </summary>
        private ITypeConvertable FromJsonV3(IJsonReader reader, PackingContext context)
        {
            var sessionKey = reader.ReadGuidProperty(SESSION_KEY_NAME);
            var sittingKey = reader.ReadGuidProperty(SITTING_KEY_NAME);
            var login = reader.ReadStringProperty(LOGIN_KEY);
            var externalCredentials = reader.ReadSerializedObject<List<SharedExternalCredential>>(EXTERNAL_CREDENTIALS_NAME, context) ?? new List<SharedExternalCredential>();
            var openIdAuthenticationInfo = reader.ReadSerializedObject<SharedOpenIdAuthenticationInfo>(OPEN_ID_AUTHENTICATION_INFOS_NAME, context);
            var openIdConfiguration = reader.ReadSerializedObject<SharedUltimateOpenIdConfiguration>(OPEN_ID_CONFIGURATIONS_NAME, context);
            // Object initializer members run in textual order, so BasicUser and BasicPass are read
            // after the two OpenID objects.
            return new SharedSensitiveSession
            {
                SessionKey = sessionKey,
                SittingKey = sittingKey,
                Login = login,
                ExternalCredentials = externalCredentials,
                OpenIdAuthenticationInfoOrNull = openIdAuthenticationInfo,
                OpenIdConfigurationOrNull = openIdConfiguration,
                BasicUser = reader.ReadStringProperty(BASIC_USER_KEY_NAME),
                BasicPass = reader.ReadStringProperty(BASIC_PASS_KEY_NAME),
                ConnectorAuthenticationInfos = new List<SharedConnectorAuthenticationInfo>()
            };
        }


        /// <summary>
        /// Version 4 matches version 3 plus the connector infos, read last, with null turned into
        /// an empty list.
        /// </summary>
        private ITypeConvertable FromJsonV4(IJsonReader reader, PackingContext context)
        {
            var sessionKey = reader.ReadGuidProperty(SESSION_KEY_NAME);
            var sittingKey = reader.ReadGuidProperty(SITTING_KEY_NAME);
            var login = reader.ReadStringProperty(LOGIN_KEY);
            var externalCredentials = reader.ReadSerializedObject<List<SharedExternalCredential>>(EXTERNAL_CREDENTIALS_NAME, context) ?? new List<SharedExternalCredential>();
            var openIdAuthenticationInfo = reader.ReadSerializedObject<SharedOpenIdAuthenticationInfo>(OPEN_ID_AUTHENTICATION_INFOS_NAME, context);
            var openIdConfiguration = reader.ReadSerializedObject<SharedUltimateOpenIdConfiguration>(OPEN_ID_CONFIGURATIONS_NAME, context);
            return new SharedSensitiveSession
            {
                SessionKey = sessionKey,
                SittingKey = sittingKey,
                Login = login,
                ExternalCredentials = externalCredentials,
                OpenIdAuthenticationInfoOrNull = openIdAuthenticationInfo,
                OpenIdConfigurationOrNull = openIdConfiguration,
                BasicUser = reader.ReadStringProperty(BASIC_USER_KEY_NAME),
                BasicPass = reader.ReadStringProperty(BASIC_PASS_KEY_NAME),
                ConnectorAuthenticationInfos = reader.ReadSerializedObject<List<SharedConnectorAuthenticationInfo>>(CONNECTOR_CREDENTIAL_INFO, context) ?? new List<SharedConnectorAuthenticationInfo>()
            };
        }

        /// <summary>
        /// Writes version 4 and every field in the order FromJsonV4 reads them; null OpenID values
        /// are passed to the writer unchanged.
        /// </summary>
        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws InvalidCastException if the object is not a SharedSensitiveSession.
            var v = (SharedSensitiveSession)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteGuidProperty(SESSION_KEY_NAME, v.SessionKey);
            writer.WriteGuidProperty(SITTING_KEY_NAME, v.SittingKey);
            writer.WriteStringProperty(LOGIN_KEY, v.Login);
            writer.WriteSerializedObject(EXTERNAL_CREDENTIALS_NAME, v.ExternalCredentials, context);
            writer.WriteSerializedObject(OPEN_ID_AUTHENTICATION_INFOS_NAME, v.OpenIdAuthenticationInfoOrNull, context );
            writer.WriteSerializedObject(OPEN_ID_CONFIGURATIONS_NAME, v.OpenIdConfigurationOrNull, context);
            writer.WriteStringProperty(BASIC_USER_KEY_NAME, v.BasicUser);
            writer.WriteStringProperty(BASIC_PASS_KEY_NAME, v.BasicPass);
            writer.WriteSerializedObject(CONNECTOR_CREDENTIAL_INFO, v.ConnectorAuthenticationInfos, context);
            return new ValueTask();
        }
    }
}
