/*
 * Maps an Active Directory group entry to a flat detail object and writes edited details back onto
 * an entry. The private constructor, reached through Get, reads the attributes through
 * ADProperties as strings. GroupTypeName and IsSecure are then worked out on each read from the
 * raw groupType string by the two mapping methods. Save goes the other way, writing mail,
 * description, info, a recomputed groupType and managedBy onto the entry it is given.
 */
using System.DirectoryServices;

namespace Elberix.Connector.AD.Areas.Operations.Model
{
	/// <summary> AD Group details </summary>
	public class ADGroupDetail
	{
        /// <summary> Description </summary>
        public string Description { get; set; }

        /// <summary> Distinguished name </summary>
        public string DistinguishedName {get;}
        
        /// <summary> Email address </summary>
        public string EmailAddress { get; set; }

        /// <summary> Group type </summary>
        public string GroupType { get; set; }

		/// <summary> Group type name </summary>
		public string GroupTypeName { 
			// Recomputed on every read. A null or unrecognised GroupType falls back to the
			// GlobalGroup default, so that enum name is returned.
			get { return GetGroupNameByGroupType(GroupType).ToString(); } 
		}

        /// <summary> Security </summary>
        public bool IsSecure { 
			get { return GetSecurityByGroupType(GroupType); }
		}

        /// <summary> Login name </summary>
        public string LoginName { get; set; }

        /// <summary> Managed by name </summary>
        public string ManagedByName { get; set; }

        /// <summary> Notes </summary>
        public string Notes { get; set; }

        /// <summary> Security group </summary>
        public bool SecurityGroup { get; set; }

        /// <summary>Also the one the OData actions read a result with.</summary>
        [System.Text.Json.Serialization.JsonConstructor]
        internal ADGroupDetail()
		{
		}

		// Private constructor
		private ADGroupDetail(DirectoryEntry directoryGroup)
		{
			// Every attribute is read as a string, and groupType stays in its decimal text form,
			// so the mapping methods below compare against text rather than numbers.
			LoginName = ADProperties.GetProperty(directoryGroup, "sAMAccountName");
			EmailAddress = ADProperties.GetProperty(directoryGroup, "mail");
			Description = ADProperties.GetProperty(directoryGroup, "description");
			Notes = ADProperties.GetProperty(directoryGroup, "info");
			GroupType = ADProperties.GetProperty(directoryGroup, "groupType");
			DistinguishedName = ADProperties.GetProperty(directoryGroup, "distinguishedName");

			string managerCN = ADProperties.GetProperty(directoryGroup, "managedBy");

			if (!string.IsNullOrEmpty(managerCN))
			{
				// Keeps only the first relative name of the manager's path: "CN=Group
				// Owner,OU=Staff" splits to "CN=Group Owner" and becomes "Group Owner".
				string[] managerCNArray = managerCN.Split(',');
				ManagedByName = managerCNArray[0].Replace("CN=", "");
			}
		}

		// Save a group
		internal static void Save(DirectoryEntry directoryGroup, ADGroupDetail details)
		{
			// A null entry makes Save do nothing.
			if (directoryGroup != null)
			{
				ADProperties.SetProperty(directoryGroup, "mail", details.EmailAddress);
				ADProperties.SetProperty(directoryGroup, "description", details.Description);
				ADProperties.SetProperty(directoryGroup, "info", details.Notes);

				ActiveDirectoryOperations.GroupType gt;

				// A loaded group carries the directory's signed number, e.g. "-2147483646".
				if (int.TryParse(details.GroupType, out int groupType))
				{
					gt = (ActiveDirectoryOperations.GroupType)groupType;
				}
				else
				{
					// A type given by enum member name is parsed here. If that parse also fails,
					// gt is left at the enum's zero value.
					System.Enum.TryParse(details.GroupType, out gt);
				}

				ActiveDirectoryOperations.GroupType result;

				// The security bit comes from SecurityGroup, not from IsSecure. It is set or
				// cleared here while the other bits of gt are kept.
				if (details.SecurityGroup) 
				{ 
					result = gt | ActiveDirectoryOperations.GroupType.SecurityGroup; 
				} 
				else 
					{ 
						result = gt & ~ActiveDirectoryOperations.GroupType.SecurityGroup;
					}

				int i = (int)result;


				// Written back as signed decimal text, the same form the constructor reads.
				ADProperties.SetProperty(directoryGroup, "groupType", i.ToString());

				if (details.ManagedByName == "")
				{
					ADProperties.SetProperty(directoryGroup, "managedBy", "");
				} 
				else
				{
					// The short name is written as given; it is not turned back into a
					// distinguished name.
					ADProperties.SetProperty(directoryGroup, "managedBy", details.ManagedByName);
				}
			}
		}

		// Return a AD group from a Directory Entry
		internal static ADGroupDetail Get(DirectoryEntry directoryGroup)
		{
			return new ADGroupDetail(directoryGroup);
		}

		// Mapping
		internal static ActiveDirectoryOperations.GroupType GetGroupNameByGroupType(string groupType)
		{
			// Strings outside the six cases, including null, keep this GlobalGroup default.
			ActiveDirectoryOperations.GroupType groupName = ActiveDirectoryOperations.GroupType.GlobalGroup;

			switch (groupType)
			{
				case "2":
					groupName = ActiveDirectoryOperations.GroupType.GlobalGroup;
					break;
				case "4":
					groupName = ActiveDirectoryOperations.GroupType.DomainLocalGroup;
					break;
				case "8":
					groupName = ActiveDirectoryOperations.GroupType.UniversalGroup;
					break;

				// The negative strings are the same three scopes as 2, 4 and 8 with the sign bit
				// of a 32-bit int also set; for example, -2147483646 is int.MinValue + 2.
				case "-2147483640":
					groupName = ActiveDirectoryOperations.GroupType.UniversalGroup;
					break;
				case "-2147483646":
					groupName = ActiveDirectoryOperations.GroupType.GlobalGroup;
					break;
				case "-2147483644":
					groupName = ActiveDirectoryOperations.GroupType.DomainLocalGroup;
					break;
			}

			return groupName;
		}

		// Mapping
		internal static bool GetSecurityByGroupType(string groupType)
		{
			// Only the three negative, sign-bit values count as secure. Any other string,
			// recognised or not, gives false.
			bool security = false;

			switch (groupType)
			{
				case "2":
					security = false;
					break;
				case "4":
					security = false;
					break;
				case "8":
					security = false;
					break;

				case "-2147483640":
					security = true;
					break;
				case "-2147483646":
					security = true;
					break;
				case "-2147483644":
					security = true;
					break;
			}

			return security;
		}
	}
}
