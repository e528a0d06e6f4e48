/*
 * Converts an Active Directory user entry into a flat set of editable properties and writes those
 * properties back. Get runs the private constructor, which reads LDAP attributes through
 * ADProperties, derives the domain login, manager name, container and enabled flag, and reads
 * Remote Desktop settings through the native ADSI object cast to IADsTSUserEx. Save goes the other
 * way: it writes the attributes, may create the home folder and set its ACL, writes the Remote
 * Desktop settings, flips only the disable bit in userAccountControl, and renames the entry last.
 * The constructor records the account expiry as both a short date and raw ticks, so that Save can
 * write the original ticks back when the caller left the expiry unchanged.
 */
using System.DirectoryServices;
using System;
using System.Linq;
using System.IO;
using Elberix.Connector.AD.Areas.Operations.Model;
using TSUSEREXLib;

namespace Elberix.Connector.AD.Areas.Operations.ModelV2
{
	/// <summary> AD User details </summary>
	public class ADUserDetail
	{
#pragma warning disable IDE1006 // Naming Styles

		/// <summary> Expiry date </summary>
		private string _accountExpiry;
		/// <summary>
		/// The short date string that the constructor set. Save compares AccountExpiry with this
		/// value to find out whether the caller changed the expiry.
		/// </summary>
		private string _loadedAccountExpiry;
		/// <summary>
		/// The raw FILETIME value that was read from accountExpires. Save writes it back when the
		/// expiry is unchanged, because the short date has lost the time of day.
		/// </summary>
		private string _loadedAccountExpiryTicks;

		// Value used when an account never expires
		private static long ACCOUNT_NEVER_EXPIRES = 9223372036854775807;

		/// <summary> Expiry date </summary>
		public string AccountExpiry {
			// The getter returns whatever is stored. After loading, that is the short date or
			// null; null means the account never expires or the attribute could not be read. After
			// the setter runs, it is a FILETIME number as a string, or "".
			get { return _accountExpiry; }
			// The setter turns the input into something Save can write. Null or empty becomes the
			// never-expires value. A parseable date becomes its FILETIME count, read as local
			// time. Any other text becomes "", and Save then skips the attribute.
			set {
				if (string.IsNullOrEmpty(value))
				{
					_accountExpiry = ACCOUNT_NEVER_EXPIRES.ToString();
				}
				else if (DateTime.TryParse(value, out DateTime result))
				{
					_accountExpiry = result.ToFileTime().ToString();
				}
				else
				{
					_accountExpiry = "";
				}
			}
		}

		/// <summary> Allow logon </summary>
		public bool AllowLogon { get; set; }

		/// <summary> Broken connection action </summary>
		public bool BrokenConnectionAction { get; set; }

		/// <summary> City </summary>
		public string City { get; set; }

		/// <summary> Common Name </summary>
		public string CommonName { get; set; }

		/// <summary> Company </summary>
		public string Company { get; set; }

		/// <summary> Connect Client drives at logon </summary>
		public bool ConnectClientDrivesAtLogon {get;set;}

		/// <summary> Connect Client printers at logon </summary>
		public bool ConnectClientPrintersAtLogon {get;set;}

		/// <summary> Container </summary>
		public string Container { get; set; }

		/// <summary> Country </summary>
		public string Country { get; set; }

		/// <summary> Country code </summary>
		public string CountryCode { get; set; }

		/// <summary> Country notation </summary>
		public string CountryNotation { get; set; }

		/// <summary> Default to main printer </summary>
		public bool DefaultToMainPrinter { get; set; }

		/// <summary> Department </summary>
		public string Department { get; set; }

		/// <summary> Description </summary>
		public string Description { get; set; }

		/// <summary> Display name </summary>
		public string DisplayName { get; set; }

		/// <summary> Distinguished name </summary>
		public string DistinguishedName {get;}

		/// <summary> Email address </summary>
		public string EmailAddress { get; set; }

		/// <summary> Employee ID </summary>
		public string EmployeeID { get; set; }

		/// <summary> Employee number </summary>
		public string EmployeeNumber { get; set; }

		/// <summary> Enabled </summary>
		public bool Enabled { get; set; }

		/// <summary> Enable remote control </summary>
		public bool EnableRemoteControl { get; set; }

		/// <summary> Extension </summary>
		public string Extension { get; set; }

		/// <summary> Fax number </summary>
		public string Fax { get; set; }

		/// <summary> First name </summary>
		public string FirstName { get; set; }

		/// <summary> Home directory </summary>
		public string HomeDirectory { get; set; }

		/// <summary> Home drive </summary>
		public string HomeDrive { get; set; }

		/// <summary> Home phone </summary>
		public string HomePhone { get; set; }

		/// <summary> Last name </summary>
		public string LastName { get; set; }

		/// <summary> Login name </summary>
		public string LoginName { get; set; }

		/// <summary> Login name with domain </summary>
		public string LoginNameWithDomain {get;}

		/// <summary> Manager name </summary>
		public string ManagerName { get; set; }

		/// <summary> Max Connection Time </summary>
		public int MaxConnectionTime {get;set;}

		/// <summary> Max Disconnection Time </summary>
		public int MaxDisconnectionTime {get;set;}  //Minutes

		/// <summary> Max Idle Time </summary>
		public int MaxIdleTime {get;set;}		//Minutes

		/// <summary> Middle name </summary>
		public string MiddleName { get; set; }

		/// <summary> Mobile </summary>
		public string Mobile { get; set; }

		/// <summary> Notes </summary>
		public string Notes { get; set; }

		/// <summary> Object SID </summary>
		public string ObjectSid { get; set; }

		/// <summary> Organization </summary>
		public string Organization { get; set; }

		/// <summary> Organizational unit </summary>
		public string OrganizationalUnit { get; set; }

		/// <summary> Password expiration date </summary>
		public string PasswordExpirationDate { get; set; }

		/// <summary> Physical delivery office name </summary>
		public string PhysicalDeliveryOfficeName { get; set; }

		/// <summary> Postal code </summary>
		public string PostalCode { get; set; }

		/// <summary> Profile path </summary>
		public string ProfilePath { get; set; }

		/// <summary> Reconnection action </summary>
		public bool ReconnectionAction {get;set;}

		/// <summary> Script path </summary>
		public string ScriptPath { get; set; }

		/// <summary> State </summary>
		public string State { get; set; }

		/// <summary> Street address </summary>
		public string StreetAddress { get; set; }

		/// <summary> Telephone number </summary>
		public string TelephoneNumber { get; set; }

		/// <summary> Terminal Services Home Directory </summary>
		public string TerminalServicesHomeDirectory {get;set;}

		/// <summary> Terminal Services Home Drive </summary>
		public string TerminalServicesHomeDrive {get;set;}

		/// <summary> Terminal Services Initial Program </summary>
		public string TerminalServicesInitialProgram {get;set;}

		/// <summary> Terminal Services Profile Path </summary>
		public string TerminalServicesProfilePath {get;set;}

		/// <summary> Terminal Services Work Directory </summary>
		public string TerminalServicesWorkDirectory {get;set;}

		/// <summary> Title </summary>
		public string Title { get; set; }

		/// <summary> User account control </summary>
		public string UserAccountControl { get; set; }

		/// <summary> User principal name </summary>
		public string UserPrincipalName { get; set; }

#pragma warning restore IDE1006 // Naming Styles

		/// <inheritdoc />
		public ADUserDetail()
		{
		}

		/// <summary>
		/// A factory that wraps the private constructor, which does all the reading.
		/// </summary>
		internal static ADUserDetail Get(DirectoryEntry directoryUser) 
		{
			return new ADUserDetail(directoryUser);
		}

		/// <summary>
		/// Does nothing when the entry is null. This method never calls CommitChanges itself. The
		/// attributes are written first, then the home folder, then the Remote Desktop settings and
		/// the disable flag, and the rename comes last.
		/// </summary>
		internal static void Save(DirectoryEntry directoryUser, ADUserDetail details)
		{
			if (directoryUser != null)
			{
				ADProperties.SetProperty(directoryUser, "title", details.Title);
				ADProperties.SetProperty(directoryUser, "givenName", details.FirstName);
				ADProperties.SetProperty(directoryUser, "initials", details.MiddleName);
				ADProperties.SetProperty(directoryUser, "sn", details.LastName);
				ADProperties.SetProperty(directoryUser, "streetAddress", details.StreetAddress);
				ADProperties.SetProperty(directoryUser, "l", details.City);
				ADProperties.SetProperty(directoryUser, "st", details.State);
				ADProperties.SetProperty(directoryUser, "postalCode", details.PostalCode);
				ADProperties.SetProperty(directoryUser, "co", details.Country);
				ADProperties.SetProperty(directoryUser, "countryCode", details.CountryCode);
				ADProperties.SetProperty(directoryUser, "c", details.CountryNotation);
				ADProperties.SetProperty(directoryUser, "telephoneNumber", details.TelephoneNumber);
				ADProperties.SetProperty(directoryUser, "homePhone", details.HomePhone);
				ADProperties.SetProperty(directoryUser, "ipPhone", details.Extension);
				ADProperties.SetProperty(directoryUser, "mobile", details.Mobile);
				ADProperties.SetProperty(directoryUser, "facsimileTelephoneNumber", details.Fax);
				ADProperties.SetProperty(directoryUser, "mail", details.EmailAddress);
				ADProperties.SetProperty(directoryUser, "company", details.Company);

				// Null or empty expiry is not written. Example: the user loads with expiry
				// "15/01/2030" and ticks T. If the caller leaves it, AccountExpiry still equals
				// the loaded string, so T is written. If the caller assigns "2030-02-01", the
				// setter stores a FILETIME string, which no longer matches, so that string is
				// written.
				if (!string.IsNullOrEmpty(details.AccountExpiry))
				{
					ADProperties.SetProperty(directoryUser, "accountExpires", details.AccountExpiry == details._loadedAccountExpiry ? details._loadedAccountExpiryTicks : details.AccountExpiry);
				}

				// Null and empty ManagerName are both sent as "". Any other value is written
				// exactly as the property holds it.
				if (string.IsNullOrEmpty(details.ManagerName))
				{
					ADProperties.SetProperty(directoryUser, "manager", "");
				}
				else
				{
					ADProperties.SetProperty(directoryUser, "manager", details.ManagerName);
				}

				ADProperties.SetProperty(directoryUser, "physicalDeliveryOfficeName", details.PhysicalDeliveryOfficeName);
				ADProperties.SetProperty(directoryUser, "department", details.Department);
				ADProperties.SetProperty(directoryUser, "description", details.Description);
				ADProperties.SetProperty(directoryUser, "info", details.Notes);
				ADProperties.SetProperty(directoryUser, "displayName", details.DisplayName);
				ADProperties.SetProperty(directoryUser, "employeeID", details.EmployeeID);
				ADProperties.SetProperty(directoryUser, "employeeNumber", details.EmployeeNumber);
				ADProperties.SetProperty(directoryUser, "o", details.Organization);
				ADProperties.SetProperty(directoryUser, "profilePath", details.ProfilePath);
				ADProperties.SetProperty(directoryUser, "scriptPath", details.ScriptPath);
				ADProperties.SetProperty(directoryUser, "userPrincipalName", details.UserPrincipalName);
				ADProperties.SetProperty(directoryUser, "HomeDrive", details.HomeDrive);

				if (!string.IsNullOrEmpty(details.HomeDirectory))
				{
					string dir = details.HomeDirectory.Replace(':', '$');
					// Passes the folder path through RemoveDoubleBackslashes before creating it.
					dir = RemoveDoubleBackslashes(dir);
					try
					{
						if (!Directory.Exists(dir))
						{
							Directory.CreateDirectory(dir);
						}

						// Uses the first value of objectSid as binary. If the attribute is
						// missing, this throws and the catch skips setting the ACL.
						byte[] objectSid = (byte[])directoryUser.Properties["objectSid"][0];

						ActiveDirectoryOperations.SetFolderACL(objectSid, dir);
					}
					catch { }
				}

				// Writes the value as the caller gave it, not the '$' form used for the folder.
				ADProperties.SetProperty(directoryUser, "HomeDirectory", details.HomeDirectory);

				// Any COM failure inside this block silently skips every Remote Desktop setting
				// that has not yet been written. A string setting is written only if it is not
				// blank, so a blank value keeps the current one. The flags and the three time
				// values are always written.
				try
				{
					IADsTSUserEx tsUserEx = null;
					tsUserEx = (IADsTSUserEx)directoryUser.NativeObject;
					if (!string.IsNullOrWhiteSpace(details.TerminalServicesHomeDrive))
					{
						tsUserEx.TerminalServicesHomeDrive = details.TerminalServicesHomeDrive;
					}

					if (!string.IsNullOrWhiteSpace(details.TerminalServicesHomeDirectory))
					{
						tsUserEx.TerminalServicesHomeDirectory = details.TerminalServicesHomeDirectory;
					}

					if (!string.IsNullOrWhiteSpace(details.TerminalServicesProfilePath))
					{
						tsUserEx.TerminalServicesProfilePath = details.TerminalServicesProfilePath;
					}

					if (!string.IsNullOrWhiteSpace(details.TerminalServicesInitialProgram))
					{
						tsUserEx.TerminalServicesInitialProgram = details.TerminalServicesInitialProgram;
					}

					if (!string.IsNullOrWhiteSpace(details.TerminalServicesWorkDirectory))
					{
						tsUserEx.TerminalServicesWorkDirectory = details.TerminalServicesWorkDirectory;
					}

					int checkbox;
					// Each bool is written as 1 or 0. The constructor reads any nonzero value back
					// as true.
					checkbox = details.ReconnectionAction == true ? 1 : 0;
					tsUserEx.ReconnectionAction = checkbox;

					checkbox = details.EnableRemoteControl == true ? 1 : 0;
					tsUserEx.EnableRemoteControl = checkbox;

					checkbox = details.AllowLogon == true ? 1 : 0;
					tsUserEx.AllowLogon = checkbox;

					checkbox = details.BrokenConnectionAction == true ? 1 : 0;
					tsUserEx.BrokenConnectionAction = checkbox;

					checkbox = details.ConnectClientDrivesAtLogon == true ? 1 : 0;
					tsUserEx.ConnectClientDrivesAtLogon = checkbox;

					checkbox = details.ConnectClientPrintersAtLogon == true ? 1 : 0;
					tsUserEx.ConnectClientPrintersAtLogon = checkbox;

					checkbox = details.DefaultToMainPrinter == true ? 1 : 0;
					tsUserEx.DefaultToMainPrinter = checkbox;

					tsUserEx.MaxConnectionTime = details.MaxConnectionTime;
					tsUserEx.MaxDisconnectionTime = details.MaxDisconnectionTime;
					tsUserEx.MaxIdleTime = details.MaxIdleTime;
				}
				catch { }

				// Only the ACCOUNTDISABLE bit is changed, and it is applied to the value currently
				// stored on the entry, not to the UserAccountControl property. Example: 512 with
				// Enabled false gives 512|2 = 514; 514 with Enabled true gives 514 & ~2 = 512. If
				// the attribute reads as empty, int.Parse throws, and this call is not in a try,
				// so the save stops before the rename.
				int accountControl;
				int ACCOUNTDISABLE = 0x0002;
				int objaccountControl = int.Parse(ADProperties.GetProperty(directoryUser, "userAccountControl"));

				if (details.Enabled)
				{
					accountControl = (objaccountControl) & (~ACCOUNTDISABLE);
				}
				else
				{
					accountControl = objaccountControl | ACCOUNTDISABLE;
				}

				ADProperties.SetProperty(directoryUser, "userAccountControl", accountControl.ToString());

				// The new name is sent to Rename with "cn=" prepended. This happens after every
				// property write.
				if (!string.IsNullOrEmpty(details.CommonName))
				{
					directoryUser.Rename("cn=" + details.CommonName);
				}

			}
		}

		/// <summary>
		/// Splits the string on backslashes without dropping empty pieces, then joins the pieces
		/// again with one backslash between neighbours. Example: "a\\b" splits into "a", "" and
		/// "b", which join back to "a\\b".
		/// </summary>
		private static string RemoveDoubleBackslashes(string input)
		{
			char[] cc = { '\\' };

			string n = "";
			string[] arr = input.Split(cc);

			for (int ix = 0; ix <= arr.Length - 1; ix++)
			{
				// A backslash follows every piece except the last, so the result never gains a
				// trailing separator.
				if (ix < arr.Length - 1)
				{
					n = n + arr[ix] + @"\";
				}
				else
				{
					n = n + arr[ix];
				}
			}

			return n;
		}

		/// <summary>
		/// Fills the properties from the entry. Several reads are wrapped in empty catches, and a
		/// failed read leaves that property at its default. GetContainer is not wrapped, so a
		/// parent name without '=' makes it throw, and that exception leaves the constructor.
		/// </summary>
		private ADUserDetail(DirectoryEntry directoryUser)
		{
			string upnsuffix = string.Empty;

			FirstName = ADProperties.GetProperty(directoryUser, "givenName");
			MiddleName = ADProperties.GetProperty(directoryUser, "initials");
			LastName = ADProperties.GetProperty(directoryUser, "sn");
			LoginName = ADProperties.GetProperty(directoryUser, "sAMAccountName");

			string userPrincipalName = ADProperties.GetProperty(directoryUser, "userPrincipalName");

			if (!string.IsNullOrEmpty(userPrincipalName))
			{
				if (userPrincipalName.Split('@').Length > 1)
				{
					upnsuffix = userPrincipalName.Split('@')[1];
				}
			}
			else
			{
				upnsuffix = string.Empty;
			}
			string samPart;
			if (!string.IsNullOrEmpty(upnsuffix))
			{
				samPart = upnsuffix.Split('.').First();
			}
			else
			{
				samPart = string.Empty;
			}

			LoginNameWithDomain = samPart + @"\" + LoginName;
			StreetAddress = ADProperties.GetProperty(directoryUser, "streetAddress");
			City = ADProperties.GetProperty(directoryUser, "l");
			State = ADProperties.GetProperty(directoryUser, "st");
			PostalCode = ADProperties.GetProperty(directoryUser, "postalCode");
			Country = ADProperties.GetProperty(directoryUser, "co");
			CountryCode = ADProperties.GetProperty(directoryUser, "countryCode");
			CountryNotation = ADProperties.GetProperty(directoryUser, "c");
			Company = ADProperties.GetProperty(directoryUser, "company");
			Department = ADProperties.GetProperty(directoryUser, "department");
			HomePhone = ADProperties.GetProperty(directoryUser, "homePhone");
			Extension = ADProperties.GetProperty(directoryUser, "ipPhone");
			Mobile = ADProperties.GetProperty(directoryUser, "mobile");
			Fax = ADProperties.GetProperty(directoryUser, "facsimileTelephoneNumber");
			EmailAddress = ADProperties.GetProperty(directoryUser, "mail");
			Title = ADProperties.GetProperty(directoryUser, "title");


			// Keeps only the first part of the manager DN, with "CN=" removed. Example: "CN=Team
			// Lead,OU=Staff,DC=corp" gives "Team Lead". A CN that contains an escaped comma is cut
			// at that comma.
			string managerCN = ADProperties.GetProperty(directoryUser, "manager");

			if (!string.IsNullOrEmpty(managerCN))
			{
				string[] managerCNArray = managerCN.Split(',');
				ManagerName = managerCNArray[0].Replace("CN=", "");
			}
			PhysicalDeliveryOfficeName = ADProperties.GetProperty(directoryUser, "physicalDeliveryOfficeName");
			TelephoneNumber = ADProperties.GetProperty(directoryUser, "telephoneNumber");
			Description = ADProperties.GetProperty(directoryUser, "description");
			Notes = ADProperties.GetProperty(directoryUser, "info");
			DisplayName = ADProperties.GetProperty(directoryUser, "displayName");
			DistinguishedName = ADProperties.GetProperty(directoryUser, "distinguishedName");
			EmployeeID = ADProperties.GetProperty(directoryUser, "employeeID");
			EmployeeNumber = ADProperties.GetProperty(directoryUser, "employeeNumber");
			// Reads the disable bit after refreshing userAccountControl from the server.
			Enabled = GetEnabledStatus(directoryUser);
			Organization = ADProperties.GetProperty(directoryUser, "o");
			CommonName = ADProperties.GetProperty(directoryUser, "cn");
			Container = GetContainer(directoryUser);

			// If accountExpires is missing, indexing [0] throws, the catch swallows it, and all
			// three expiry fields stay null. The fields are assigned directly, without the setter,
			// so AccountExpiry holds the short date rather than a FILETIME string.
			try
			{
				//For when a users account is set to expire
				Int64 exactexpire = LongFromLargeInteger(directoryUser.Properties["accountExpires"][0]);
				// The never-expires value leaves the expiry null. Save then skips the attribute
				// unless the caller sets AccountExpiry.
				if (!exactexpire.Equals(ACCOUNT_NEVER_EXPIRES))
				{
					// Converts the ticks to a local date in the current culture's short format,
					// which drops the time of day.
					_accountExpiry = DateTime.FromFileTime(exactexpire).ToShortDateString();
					_loadedAccountExpiry = _accountExpiry;
					_loadedAccountExpiryTicks = exactexpire.ToString();
				}
			}
			catch
			{

			}


			ProfilePath = ADProperties.GetProperty(directoryUser, "profilePath");
			ScriptPath = ADProperties.GetProperty(directoryUser, "scriptPath");
			UserPrincipalName = ADProperties.GetProperty(directoryUser, "userPrincipalName");
			HomeDrive = ADProperties.GetProperty(directoryUser, "HomeDrive");
			HomeDirectory = ADProperties.GetProperty(directoryUser, "HomeDirectory");

			// The binary SID is kept as Base64 text. It is left null when the entry has no
			// objectSid.
			if (directoryUser.Properties.Contains("objectSid"))
			{
				byte[] arrObjectSID = (byte[])directoryUser.Properties["objectSid"][0];
				ObjectSid = Convert.ToBase64String(arrObjectSID, 0, arrObjectSID.Length);
			}
			
			// If the cast or any getter throws, the Remote Desktop properties keep their defaults:
			// null strings, false flags and zero times. Properties read before the failure keep
			// their values.
			IADsTSUserEx tsUserEx = null;
			try
			{
				tsUserEx = (IADsTSUserEx)directoryUser.NativeObject;
				if (tsUserEx != null)
				{
					TerminalServicesHomeDrive = tsUserEx.TerminalServicesHomeDrive;
					TerminalServicesHomeDirectory = tsUserEx.TerminalServicesHomeDirectory;
					TerminalServicesProfilePath = tsUserEx.TerminalServicesProfilePath;
					TerminalServicesInitialProgram = tsUserEx.TerminalServicesInitialProgram;
					TerminalServicesWorkDirectory = tsUserEx.TerminalServicesWorkDirectory;
					
					// Any nonzero value counts as true.
					ReconnectionAction = tsUserEx.ReconnectionAction == 0 ? false : true;
					DefaultToMainPrinter = tsUserEx.DefaultToMainPrinter == 0 ? false : true;
					EnableRemoteControl = tsUserEx.EnableRemoteControl == 0 ? false : true;
					AllowLogon = tsUserEx.AllowLogon == 0 ? false : true;
					BrokenConnectionAction = tsUserEx.BrokenConnectionAction == 0 ? false : true;
					ConnectClientDrivesAtLogon = tsUserEx.ConnectClientDrivesAtLogon == 0 ? false : true;
					ConnectClientPrintersAtLogon = tsUserEx.ConnectClientPrintersAtLogon == 0 ? false : true;
					MaxConnectionTime = tsUserEx.MaxConnectionTime;
					MaxDisconnectionTime = tsUserEx.MaxDisconnectionTime;
					MaxIdleTime = tsUserEx.MaxIdleTime;
				}
			} catch { }

			// The raw flag value is kept as a string. Save does not write this property back.
			UserAccountControl = ADProperties.GetProperty(directoryUser, "userAccountControl");

			try
			{
				// Read through ADSI InvokeGet and turned into text with ToString. It stays null if
				// the call throws.
				PasswordExpirationDate = directoryUser.InvokeGet("PasswordExpirationDate").ToString();
			}
			catch { }

		}

		/// <summary>
		/// Method for getting an int64 from an LargeInteger, in this case accountExpires
		/// </summary>
		/// <param name="largeInteger"></param>
		/// <returns></returns>
		private static long LongFromLargeInteger(object largeInteger)
		{
			// accountExpires comes back as a COM large-integer object, so its two 32-bit halves
			// are read by late-bound property access.
			Type type = largeInteger.GetType();
			int highPart = (int)type.InvokeMember(
				"HighPart",
				System.Reflection.BindingFlags.GetProperty,
				null,
				largeInteger,
				null
			);
			int lowPart = (int)type.InvokeMember(
				"LowPart",
				System.Reflection.BindingFlags.GetProperty,
				null,
				largeInteger,
				null
			);
			// The low part is cast to uint so it is not sign-extended. Example: high 1 and low -1
			// (0xFFFFFFFF) give 0x1FFFFFFFF = 8589934591. Without the cast, the -1 would fill the
			// high 32 bits. High 0x7FFFFFFF with low -1 gives long.MaxValue, the never-expires
			// value.
			return (long)highPart << 32 | (uint)lowPart;
		}

		// Get container
		private string GetContainer(DirectoryEntry de)
		{
			// Takes the text after the first '=' in the parent's relative name, so "OU=Sales"
			// gives "Sales". An empty name is returned as it is. A name with no '=' makes index
			// [1] throw.
			string container = de.Parent.Name;
			if (container != "")
			{
				container = container.Split('=')[1].ToString();
			}
			return container;
		}

		// Get state of account
		private bool GetEnabledStatus(DirectoryEntry directoryUser)
		{
			bool returnValue = false;

			// Reloads the attribute from the server first, so the cached value is not used.
			directoryUser.RefreshCache(new string[] { "userAccountControl" });
			string account = ADProperties.GetProperty(directoryUser, "userAccountControl");

			// An empty attribute yields false, meaning the account is treated as disabled.
			if (account != "")
			{
				int accountcontrol = int.Parse(account);
				// Bit 0x0002 set means disabled. Example: 514 has it set and gives false; 512 does
				// not and gives true.
				if ((accountcontrol & 0x0002) == 0x0002)
				{
					returnValue = false;
				}
				else
				{
					returnValue = true;
				}
			}
			return returnValue;
		}
	}
}
