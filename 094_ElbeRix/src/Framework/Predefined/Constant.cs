/*
 * Shared constant keys and lists for the framework. There are two feature-flag key strings, two
 * Guid keys, a palette of background colours, application names, and nested WebConfig classes that
 * list the configuration keys each host reads. The Portal and WebClient lists reuse ENABLE_AADA
 * and AADA_CLIENT_ID, so renaming those constants changes the keys in both lists.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Framework.Predefined
{
    public static class Constant
    {
        public const string ENABLE_AADA                             = "enableAADA";
        public const string AADA_CLIENT_ID                          = "AADAClientId";

        /// <summary>
        /// Both Guid keys are parsed from their literal on every read instead of being stored in a
        /// field, so each access calls ParseAssistant.ParseGuid again.
        /// </summary>
        public static Guid ENVIRONMENT_SCOPE_CUSTOM_PROPERTIES_KEY { get { return ParseAssistant.ParseGuid("77CCCF8E-23D3-4395-8619-7D868A88EA8D"); } }
        public static Guid ENVIRONMENT_SCOPE_ROLE_TREES_KEY { get { return ParseAssistant.ParseGuid("0e4c7c84-1425-4e24-a336-6397ecb8ff90"); } }

        //ColorHexCodeList
        public static List<string> ColorHexCodes { get; private set; }

        static Constant()
        {
            // Twelve light hex colours, each in #RRGGBB form. The setter is private, but the List
            // itself stays mutable, so callers that add or remove entries change it for everyone.
            ColorHexCodes = new List<string>
            {
                "#EDFDD1",
                "#D0DEEF",
                "#D3FAF9",
                "#FAB9E1",
                "#EFDEF0",
                "#DDF4FF",
                "#FFF9CD",
                "#FFB5B7",
                "#D0EDB6",
                "#BAECDB",
                "#E0D3C7",
                "#FAE1C2",
            };
        }

        #region Constant classes used for defining applications

        /// <summary>
        /// Application names as string constants. NCXI and NCPI here have the same values as
        /// DictionaryPredef.InstallationTypes.Items.
        /// </summary>
        public class Applications
        {
            public const string STUDIO = "Studio";
            public const string NCXI = "NCXI";
            public const string NCPI = "NCPI";
        }
        #endregion

        #region Constant class used for Server

        public class Server
        {
            /// <summary>
            /// Its three Block/Force constants are used in configVariableList below, so each
            /// doubles as a standalone key and a list entry.
            /// </summary>
            public class WebConfig
            {
                public const string BlockStudioIfOutsideLocalNet = "blockStudioIfOutsideLocalNet";
                public const string BlockStudioIfOutsideLocalNetExcept = "blockStudioIfOutsideLocalNetExcept";
                public const string ForceLogin = "forceLogin";

                public const string FLOW_HOME_ADDRESS = "FlowHomeAddress";

                /// <summary>
                /// Do not alter this ConfigurationList ever
                /// </summary>
                protected IEnumerable<string> ConfigurationList
                {
                    // Protected instance property over a static list, so only derived classes can
                    // read it, and every instance shares the same list.
                    get { return configVariableList; }
                }

                /// <summary>
                /// Eleven keys: eight literals plus the three constants above.
                /// </summary>
                private static readonly List<string> configVariableList = new List<string> { "flowServerAddress", "ssoCommonSecret", "verboseServerInfo", "installationName", "userServerMachineName", "helpEmailAddress", "storagePath", "useDeviceManagement", BlockStudioIfOutsideLocalNet, BlockStudioIfOutsideLocalNetExcept, ForceLogin };
            }
        }
        #endregion

        #region Constant class used for Portal

        public class Portal
        {
            public class WebConfig
            {
                /// <summary>
                /// Do not alter this ConfigurationList ever
                /// </summary>
                protected IEnumerable<string> ConfigurationList
                {
                    get { return configVariableList; }
                }

                /// <summary>
                /// Thirteen keys. The last two come from Constant.ENABLE_AADA and
                /// Constant.AADA_CLIENT_ID rather than literals.
                /// </summary>
                private static readonly List<string> configVariableList = new List<string> { "PortalDataPath", "ssoCommonSecret", "Elberix.Flow.Storage.Services", "flowServerAddress", "flowWebAuthenticator", "enableSSO", "VisualPlanningColorList", "GraphColorList", "CustomPortletContainerColors", "CustomCss", "CustomEditorFonts", Constant.ENABLE_AADA, Constant.AADA_CLIENT_ID};
            }
        }
        #endregion

        #region Constant class used for Authenticator

        public class Authenticator
        {
            public class WebConfig
            {
                /// <summary>
                /// Do not alter this ConfigurationList ever
                /// </summary>
                protected IEnumerable<string> ConfigurationList
                {
                    get { return configVariableList; }
                }

                /// <summary>
                /// The shortest list, with only the SSO secret and the server address keys.
                /// </summary>
                private static readonly List<string> configVariableList = new List<string> { "ssoCommonSecret", "flowServerAddress" };
            }
        }
        #endregion

        #region Constant class used for WebClient

        public class WebClient
        {
            public class WebConfig
            {
                /// <summary>
                /// Do not alter this ConfigurationList ever
                /// </summary>
                protected IEnumerable<string> ConfigurationList
                {
                    get { return configVariableList; }
                }

                /// <summary>
                /// Five keys, including both AADA constants shared with the Portal list.
                /// </summary>
                private static readonly List<string> configVariableList = new List<string> { "flowServerAddress", "flowWebAuthenticator", "enableSSO", Constant.ENABLE_AADA, Constant.AADA_CLIENT_ID };
            }
        }
        #endregion

        #region Constant class used for Storage

        public class Storage
        {
            public class WebConfig
            {
                /// <summary>
                /// Do not alter this ConfigurationList ever
                /// </summary>
                protected IEnumerable<string> ConfigurationList
                {
                    get { return configVariableList; }
                }

                /// <summary>
                /// Two keys, the server address and the storage path.
                /// </summary>
                private static readonly List<string> configVariableList = new List<string> { "flowServerAddress", "StoragePath" };
            }
        }
        #endregion
    }
}
