/*
 * Names of predefined dictionaries and their items, kept as string constants. Each nested class
 * pairs a dictionary NAME with an Items class that lists the values belonging to that dictionary.
 * Because they are const, other assemblies compile the text into their own code, so a changed
 * value reaches them only after they are rebuilt.
 */
namespace Elberix.FlowHome.Flow.Contract.License
{
    public class DictionaryPredefined
    {
        public class LicenseTypes
        {
            public const string NAME = "License types";

            public class Items
            {
                /// <summary>
                /// IsDemo and IsCustomer compare LicenseType against this value only, with
                /// case-sensitive equality. Every other value, including both customer types,
                /// counts as customer.
                /// </summary>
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
