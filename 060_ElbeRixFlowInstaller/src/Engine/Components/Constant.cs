/*
 * Config key names, plus per-component lists of keys carried in each web config, for Server,
 * Portal, Portal2, Authenticator, WebClient and Storage. Each list is read through a static
 * ConfigurationList(major, minor). Only Server's result varies with version; the others ignore
 * both arguments and return their fixed list. All base lists are static readonly and shared by
 * every caller.
 */
using System.Collections.Generic;


namespace ElbeRix.Flow.Installer.Engine.Components
{
	public static class Constant
	{
		public const string ENABLE_AADA = "enableAADA";
		public const string AADA_CLIENT_ID = "AADAClientId";
        public const string BlockStudioIfOutsideLocalNet = "blockStudioIfOutsideLocalNet";
        public const string BlockStudioIfOutsideLocalNetExcept = "blockStudioIfOutsideLocalNetExcept";
        public const string ForceLogin = "forceLogin";
        public const string AllowReopeningOfInboxTasks = "allowReopeningOfInboxTasks";

		public const string flowServerAddress = "flowServerAddress";
		public const string ssoCommonSecret = "ssoCommonSecret";
		public const string verboseServerInfo = "verboseServerInfo";
		public const string AllowGZip = "AllowGZip";
		public const string installationName = "installationName";
		public const string userServerMachineName = "userServerMachineName";
		public const string helpEmailAddress = "helpEmailAddress";
		/// <summary>
		/// Differs from StoragePath only by letter case, so they are distinct keys: Server lists
		/// this one, and Storage lists StoragePath.
		/// </summary>
		public const string storagePath = "storagePath";
		public const string useDeviceManagement = "useDeviceManagement";
		public const string PortalDataPath = "PortalDataPath";
		/// <summary>
		/// A dotted name rather than a camel-case key; only Portal and Portal2 list it.
		/// </summary>
		public const string flowStorageService = "Elberix.Flow.Storage.Services";
		public const string flowWebAuthenticator = "flowWebAuthenticator";
		public const string enableSSO = "enableSSO";
		public const string VisualPlanningColorList = "VisualPlanningColorList";
		public const string GraphColorList = "GraphColorList";
		public const string CustomPortletContainerColors = "CustomPortletContainerColors";
		public const string CustomCss = "CustomCss";
		public const string CustomEditorFonts = "CustomEditorFonts";
		public const string StoragePath = "StoragePath";
		public const string FlowPortalAddress = "flowPortalAddress";
		/// <summary>
		/// The "aad:" keys appear only in Server's list, and only when the version test below
		/// matches.
		/// </summary>
		public const string AAD_TENANT = "aad:Tenant";
		public const string AAD_APPLICATION_ID = "aad:ApplicationId";
		public const string AAD_APPLICATION_SECRET = "aad:ApplicationSecret";

		public class Server
		{
			public Server() { }



			public class WebConfig
			{
				/// <summary>
				/// Keys every Server version gets; ConfigurationList copies them before adding, so
				/// this list is never extended.
				/// </summary>
				private static readonly List<string> configVariableList = new List<string>
				{
					flowServerAddress,
					ssoCommonSecret,
					verboseServerInfo,
					AllowGZip,
					installationName,
					userServerMachineName,
					helpEmailAddress,
					storagePath,
					useDeviceManagement,
                    BlockStudioIfOutsideLocalNet,
                    BlockStudioIfOutsideLocalNetExcept,
					ForceLogin,
					flowWebAuthenticator,
                    AllowReopeningOfInboxTasks
				};
				public WebConfig() { }




				/// <summary>
				/// Starts from the base list and appends version-gated keys. For example, 6.5 adds
				/// three AAD keys, 6.8 adds FlowPortalAddress, and 6.12 adds FlowPortalAddress plus
				/// the five login and session keys.
				/// </summary>
				public static IEnumerable<string> ConfigurationList(int major, int minor)
				{
					var result = new List<string>();
					result.AddRange(configVariableList);

					// Minor must be exactly 5 with any major from 6 up, so 7.5 gets the AAD keys
					// too, while 6.4, 6.6 and 7.0 do not.
					if (major >= 6 && minor < 6 && minor > 4)
					{
						result.Add(AAD_APPLICATION_SECRET);
						result.Add(AAD_APPLICATION_ID);
						result.Add(AAD_TENANT);
					}

					// Minor is tested only within major 6, so 7.0 gets these additions as 6.8
					// does.
					if(major > 6 || (major == 6 && minor >= 8))
					{
						result.Add(FlowPortalAddress);
					}

					// Same shape as the test above with a threshold of 12: 6.11 misses these keys,
					// while 6.12 and every 7.x get them.
					if (major > 6 || (major == 6 && minor >= 12))
					{
						// Written as literals, with no matching constants above.
						result.AddRange(new[] { "MaxFailedLoginAttempts", "LockOutTimeAfterFailedLogins",
                            "firebaseApiKey",
                            "SittingTimeOut", "SittingTimestampUpdateInterval"});
					}

					// A new list on each call, so callers may modify it freely.
					return result;
				}
			}
		}

		public class Portal
		{
			public Portal() { }

			public class WebConfig
			{

				/// <summary>
				/// Same keys and order as Portal2, but a separate list.
				/// </summary>
				private static readonly List<string> configVariableList = new List<string>
				{
					PortalDataPath,
					ssoCommonSecret,
					flowStorageService,
					flowServerAddress,
					flowWebAuthenticator,
					enableSSO,
					VisualPlanningColorList,
					GraphColorList,
					CustomPortletContainerColors,
					CustomCss,
					CustomEditorFonts
				};
				public WebConfig() { }


				public static IEnumerable<string> ConfigurationList(int major, int minor)
				{
					// Returns the shared static list itself rather than a copy, unlike Server;
					// major and minor are unused.
					return configVariableList;
				}
			}
		}

        public class Portal2
        {
            public Portal2() { }

            public class WebConfig
            {

                /// <summary>
                /// Must be kept in step with Portal's list by hand; nothing links the two.
                /// </summary>
                private static readonly List<string> configVariableList = new List<string>
            {
                PortalDataPath,
                ssoCommonSecret,
                flowStorageService,
                flowServerAddress,
                flowWebAuthenticator,
                enableSSO,
                VisualPlanningColorList,
                GraphColorList,
                CustomPortletContainerColors,
                CustomCss,
                CustomEditorFonts
            };
                public WebConfig() { }

                public static IEnumerable<string> ConfigurationList(int major, int minor)
                {
                    return configVariableList;
                }
            }
        }

        public class Authenticator
		{
			public Authenticator() { }

			public class WebConfig
			{

				/// <summary>
				/// Only the shared secret and server address.
				/// </summary>
				private static readonly List<string> configVariableList = new List<string>
				{
					ssoCommonSecret,
					flowServerAddress
				};
				public WebConfig() { }

				public static IEnumerable<string> ConfigurationList(int major, int minor)
				{
					return configVariableList;
				}
			}
		}

		public class WebClient
		{
			public WebClient() { }

			public class WebConfig
			{

				/// <summary>
				/// The only list carrying the AADA keys.
				/// </summary>
				private static readonly List<string> configVariableList = new List<string>
				{
					flowServerAddress,
					flowWebAuthenticator,
					enableSSO,
					ENABLE_AADA,
					AADA_CLIENT_ID
				};
				public WebConfig() { }

				public static IEnumerable<string> ConfigurationList(int major, int minor)
				{
					return configVariableList;
				}
			}
		}

		public class Storage
		{
			public Storage() { }

			public class WebConfig
			{

				/// <summary>
				/// Uses StoragePath, not Server's lower-case storagePath.
				/// </summary>
				private static readonly List<string> configVariableList = new List<string>
				{
					flowServerAddress,
					StoragePath
				};
				public WebConfig() { }

				public static IEnumerable<string> ConfigurationList(int major, int minor)
				{
					return configVariableList;
				}
			}
		}
	}
}
