/*
 * Names of predefined dictionaries and their item values, as nested constants. Each nested class
 * has a NAME for the dictionary and an Items class listing its entries. Because these are const
 * strings, other assemblies compile the values into their own code and only pick up changes when
 * they are rebuilt.
 */
namespace ElbeRix.Framework.Predefined
{
    public class DictionaryPredef
    {
        public class LicenseTypes
        {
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
                public const string DEVELOPERS = "R&D";
                public const string SUPPORT = "Support";
            }
        }

        public class InstallationTypes
        {
            public const string NAME = "Installation types";

            public class Items
            {
                /// <summary>
                /// FLOW has no match in Constant.Applications, while NCXI and NCPI have the same
                /// values as the constants there.
                /// </summary>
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
    }
}
