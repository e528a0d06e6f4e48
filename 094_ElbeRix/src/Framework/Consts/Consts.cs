/*
 * Gathers shared string constants: display labels, a block of names from Administration through
 * Service, messages about application package folders and names, and icon identifiers. Being
 * const, the values are copied into every assembly that uses them at compile time, so changing one
 * means rebuilding those assemblies.
 */
namespace ElbeRix.Framework.Consts
{
	public static class Consts
	{
		public const string ENVIRONMENT = "Environment";
		public const string NOT_SELECTED = "Not selected";
		public const string IMAGE_STRING = "ImageString";
		public const string ADMINISTRATION = "Administration";
		public const string ENGINEERING = "Engineering";
		/// <summary>
		/// The constant is named FINANSE while its value is Finance; code must refer to it by the
		/// name as written here.
		/// </summary>
		public const string FINANSE = "Finance";
		public const string HEALTHCARE = "Healthcare";
		public const string LOGISTICS = "Logistics";
		public const string MAINTENANCE = "Maintenance";
		public const string MANUFACTURING = "Manufacturing";
		public const string OTHER = "Other";
		public const string PROJECT = "Project";
		public const string PURCHASING = "Purchasing";
		public const string SALES = "Sales";
		public const string SERVICE = "Service";
		/// <summary>
		/// These three values are complete error message texts, not keys.
		/// </summary>
		public const string UNABLE_TO_FIND_APP_PACKAGE_FOLDER = "Unable to find application package folder";
		public const string UNABLE_TO_SAVE_APP_PACKAGE_FOLDER = "Unable to save application package folder";
		public const string UNABLE_TO_SAVE_APP_PACKAGE_NAME = "Unable to save application package name";
		public const string ROLE_TAGS = "Role tags";
		public const string CONNECTORS = "Connectors";
		public const string USERNAME = "User name";
		public const string PASSWORD = "Password";
		public const string DEVICES = "Devices";
		public const string ROLE_ACCESS = "Role access";
		public const string INFO = "Info";
		public const string EDIT = "Edit";
		public const string ROLES = "Roles";
		public const string MENU = "Menu";
		public const string INBOX = "Inbox";
		public const string WORKFLOW_ITEM = "Workflow Item";
		public const string CATEGORY = "Category";
		public const string TEXT = "Text";
		/// <summary>
		/// These two values are lowercase hyphenated identifiers, not display text like the
		/// constants above.
		/// </summary>
		public const string FOLDER_OPEN_ICON = "folder-open";
		public const string ADMIN_MENU_CONFIG_ICON = "admin-menu-config";
		public const string SKIP = "Skip";
		public const string ROLE = "Role";
		public const string NEW_CONNECTOR_NAME = "NewConnectorName";
		public const string DESCRIPTION = "Description";
		public const string COPYRIGHT = "Copyright";
	}
}
