/*
 * Groups constant display strings by dictionary. Each nested class carries the dictionary's NAME
 * and an Items class with its entry values. Callers compare or store these strings, so the exact
 * text matters, including spaces and capitals.
 */
namespace Elberix.Flow.Home.Common.Predefined
{
    public class DictionaryPredefined
    {
        public class LicenseTypes
        {
            /// <summary>
            /// Being const, these values are copied into calling assemblies at compile time, so
            /// changing one needs those callers rebuilt.
            /// </summary>
            public const string NAME = "License types";

            public class Items
            {
                public const string DEMO = "Demo";
                public const string CUSTOMER_PRODUCTION = "Customer production";
                public const string CUSTOMER_TEST = "Customer test";
            }
        }

        public class EmailRecipients
        {
            public const string NAME = "Email recipients";
            public class Items
            {
                /// <summary>
                /// The constant's name and its value differ, so anything matched against stored
                /// data sees "R&amp;D", not "DEVELOPERS".
                /// </summary>
                public const string DEVELOPERS = "R&D";
                public const string SUPPORT = "Support";
            }
        }

        public class InstallationTypes
        {
            public const string NAME = "Installation types";

            public class Items
            {
                public const string FLOW = "Flow";
                public const string NCXI = "NCXI";
                public const string NCPI = "NCPI";
            }
        }
		
		public class OfficeLicenseTypes
        {
            public const string NAME = "Office license types";

            public class Items
            {
                public const string BASIC = "Basic";
                public const string ADMIN = "Admin";
				/// <summary>
				/// Holds a two-word value with a space, unlike the one-word BASIC and ADMIN, so
				/// lookups must keep the space.
				/// </summary>
				public const string LICENSE_ADMIN = "License admin";
            }
        }

		public class CustomerAgreementTypes
		{
            public const string NAME = "Customer agreement types";

			public class Items
			{
				public const string SUBSCRIPTION = "Subscription";
				public const string PERPETUAL = "Perpetual";
				public const string UNKNOWN = "Unknown";
			}
		}
    }
}
