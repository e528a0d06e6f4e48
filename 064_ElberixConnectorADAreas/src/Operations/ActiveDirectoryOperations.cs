/*
 * Base of the connector's Active Directory operations: it turns the execution context's
 * configuration into a credentials object and provides shared helpers that operation classes such
 * as Groups build on. Directory searches start from a lazily created, cached DirectoryEntry rooted
 * at the configured LDAP path, and their results are reopened with the same account. Filter values
 * taken from caller input pass through EscapeLdapFilterValue. Account-management calls use
 * PrincipalContext and, when the first attempt throws, retry once with ".local" removed from the
 * domain name. Public methods here also serve as workflow operations that list containers and
 * clean paths.
 */
using Microsoft.Extensions.Logging;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;

namespace Elberix.Connector.AD.Areas.Operations
{
    /// <summary>
    /// Methods for managing Active Directory
    /// </summary>
    [DisplayName("ActiveDirectoryMethods")]
    [Container(id: "5AFA768D-BF22-4A5F-933D-B36ABBA777E3")]
    public partial class ActiveDirectoryOperations
    {

        /// <summary>
        /// Kept so SetPropertiesForGroup can build a Users instance sharing the same execution
        /// context.
        /// </summary>
        private readonly ExecutionContext<ADConnectorConfiguration> context;
        protected readonly ILogger Logger;
        /// <summary>
        /// Built once in the constructor; every search, bind and PrincipalContext here reads its
        /// values.
        /// </summary>
        protected readonly ActiveDirectoryCredentials Credentials;
        /// <summary>
        /// Cache behind SearchRoot and SearchRootSSL; created on first use and then reused for the
        /// object's lifetime.
        /// </summary>
        private DirectoryEntry directoryEntry;
        public const string LDAPErrorCode = "0x80005000";

        public ActiveDirectoryOperations(ExecutionContext<ADConnectorConfiguration> context)
        {
            this.context = context;
            this.Logger = context.Logger;
            // The four configuration values are copied at construction, so later changes to the
            // configuration object are not seen by this instance.
            this.Credentials = new ActiveDirectoryCredentials
            {
                DomainName = this.context.Configuration.DomainName,
                LDAPPath = this.context.Configuration.LDAPPath,
                LDAPUser = this.context.Configuration.LDAPUser,
                LDAPPassword = this.context.Configuration.LDAPPassword
            };
        }

        /// <summary>
        /// Credentials (including user and password) for the ADS server
        /// </summary>
        public class ActiveDirectoryCredentials
        {
            /// <summary>
            /// The current domain name when using LDAP (leave empty for non-LDAP environments, ex: Azure/ENTRAID).
            /// </summary>
            public string DomainName { get; set; }

            /// <summary>
            /// The current logged in user, when using LDAP (leave empty for non-LDAP environments, ex: Azure/ENTRAID).
            /// </summary>
            [ApiUsername]
            public string LDAPUser { get; set; }

            /// <summary>
            /// The current logged in password, when using LDAP (leave empty for non-LDAP environments, ex: Azure/ENTRAID).
            /// </summary>
            [ApiPassword]
            public string LDAPPassword { get; set; }

            /// <summary>
            /// The current logged in path, when using LDAP (leave empty for non-LDAP environments, ex: Azure/ENTRAID).
            /// </summary>
            public string LDAPPath { get; set; }
        }

        /// <summary>
        /// Creates the root entry with Secure authentication on first read and returns the same
        /// instance afterwards, so all searches made by one operations object share one root entry.
        /// </summary>
        private DirectoryEntry SearchRoot
        {
            get
            {
                if (directoryEntry == null)
                {
                    directoryEntry = new DirectoryEntry(
                        this.Credentials.LDAPPath,
                        this.Credentials.LDAPUser,
                        this.Credentials.LDAPPassword,
                        AuthenticationTypes.Secure
                    );
                }
                return directoryEntry;
            }
        }

        /// <summary>
        /// Shares the cached field with SearchRoot: whichever property is read first decides the
        /// authentication type, and the other then returns that same entry.
        /// </summary>
        private DirectoryEntry SearchRootSSL
        {
            get
            {
                if (directoryEntry == null)
                {
                    directoryEntry = new DirectoryEntry(
                        this.Credentials.LDAPPath,
                        this.Credentials.LDAPUser,
                        this.Credentials.LDAPPassword,
                        AuthenticationTypes.SecureSocketsLayer
                    );
                }
                return directoryEntry;
            }
        }

        /// <summary>
        /// Escapes the characters that have a special meaning in an LDAP search filter
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeLdapFilterValue(string value)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // Each special character becomes a backslash and two hex digits, e.g. "a*(b)" becomes
            // "a\2a\28b\29". The backslash itself is escaped too, so a backslash in the input
            // cannot start an escape sequence. Every other character, including non-ASCII ones, is
            // copied as it is.
            var builder = new StringBuilder();
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '\\':
                        builder.Append("\\5c");
                        break;
                    case '*':
                        builder.Append("\\2a");
                        break;
                    case '(':
                        builder.Append("\\28");
                        break;
                    case ')':
                        builder.Append("\\29");
                        break;
                    case '\0':
                        builder.Append("\\00");
                        break;
                    default:
                        builder.Append(ch);
                        break;
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns all AD Organizational Units
        /// </summary>
        [Description("Returns all AD Organizational Units")]
        [HasSideEffects(false)]
        [DisplayName("Get organizational units")]
        [Operation(id: "0842E286-67AB-4B49-A2E7-0D2E335A9544")]
        public List<BasicListItem> GetOrganizationalUnits()
        {
            // Each OU's name fills both parts of its list item, so callers get plain names rather
            // than distinguished names.
            var ouList = new List<BasicListItem>();

            using DirectorySearcher search = new DirectorySearcher(SearchRoot, "(&(objectClass=organizationalUnit))");

            using var results = search.FindAll();
            if (results != null)
            {
                foreach (SearchResult r in results)
                {
                    // Reads the first value of each result's name attribute.
                    string name = r.Properties["name"][0].ToString();

                    var item = new BasicListItem(name, name);

                    // List.Contains relies on BasicListItem's equality, so whether OUs with the
                    // same name collapse into one entry depends on how that type compares.
                    if (!ouList.Contains(item))
                    {
                        ouList.Add(item);
                    }
                }
            }

            return ouList;
        }

        /// <summary>
        /// Returns user DirectoryEntry based on provided name. Will return "anonymous" DirectoryEntry, if provided name is null.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        internal DirectoryEntry GetDirectoryEntryByName(string name)
        {
            // This local hides the cached field of the same name, so the entry built here never
            // replaces SearchRoot's root.
            DirectoryEntry directoryEntry = null;

            // A null or empty name yields an entry for the configured LDAP path itself, opened
            // without an explicit authentication type.
            if (string.IsNullOrEmpty(name))
            {
                directoryEntry = new DirectoryEntry(
                    this.Credentials.LDAPPath,
                    this.Credentials.LDAPUser,
                    this.Credentials.LDAPPassword
                );
            }
            else
            {
                using DirectorySearcher directory = new(SearchRoot);
                if (!string.IsNullOrEmpty(name))
                    directory.Filter = $"(|(CN={EscapeLdapFilterValue(name)})(OU={EscapeLdapFilterValue(name)}))";

                // Matches an object whose CN or OU equals the escaped name; only the first hit is
                // used, and null is returned when nothing matches.
                SearchResult result = directory.FindOne();

                if (result != null)
                {
                    directoryEntry = result.GetDirectoryEntry();
                }
            }
            return directoryEntry;
        }

        /// <summary>
        /// Returns all AD Containers.
        /// </summary>
        [Description("Returns all AD Containers.")]
        [DisplayName("Get containers")]
        [HasSideEffects(false)]
        [Operation(id: "8A154449-2538-40E6-A160-4B9307166F66")]
        public List<BasicListItem> GetContainers()
        {
            // Unlike GetOrganizationalUnits, this lists both OUs and container objects and uses
            // each one's distinguished name as the item value, e.g. name "Users" with value
            // "CN=Users,DC=corp,DC=local".
            var ouList = new List<BasicListItem>();

            using DirectorySearcher search = new DirectorySearcher(SearchRoot, "(&(|(objectClass=organizationalUnit)(objectClass=container)))");

            using var results = search.FindAll();
            if (results != null)
            {
                foreach (SearchResult r in results)
                {
                    string name = r.Properties["name"][0].ToString();

                    var item = new BasicListItem(name, r.Properties["distinguishedname"][0].ToString());

                    if (!ouList.Contains(item))
                    {
                        ouList.Add(item);
                    }
                }
            }

            return ouList;
        }

        /// <summary>
        /// Returns path without any invalid path characters
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        [Description("Returns path without any invalid path characters")]
        [DisplayName("Clean path")]
        [HasSideEffects(false)]
        [Operation(id: "3569EA28-F4C5-499B-83CA-2DDC131CB843")]
        public string CleanPath([InputParameter("D4AD11ED-93D7-4D10-B84F-E3AE13E1ED87")][ParameterDisplayName("Path")] string path)
        {
            // Builds a character class from the platform's invalid path characters plus * and ?,
            // each regex-escaped so characters such as ] keep their literal meaning; every match
            // is removed, e.g. "docs\rep*ort?" becomes "docs\report". The pattern is rebuilt and
            // compiled on every call.
            string regexSearch = "[" + string.Join("", Array.ConvertAll(Path.GetInvalidPathChars().Union(new[] { '*', '?' }).ToArray(), x => Regex.Escape(x.ToString()))) + "]";
            Regex r = new Regex(regexSearch, RegexOptions.Compiled);
            return r.Replace(path, "");
        }

        private static string GetExceptionMessage(Exception ex)
        {
            // When an inner exception exists, its full ToString, including type and stack trace,
            // is returned instead of the outer message, so the error text from
            // SetPropertiesForGroup can be long.
            if (ex.InnerException != null)
            {
                return ex.InnerException.ToString();
            }
            else
            {
                return ex.Message;
            }
        }

        internal static void SetFolderACL(byte[] userObjectSid, string folderPath)
        {
            try
            {

                // Builds the SID from the binary form that starts at offset 0 of the byte array.
                var sid = new SecurityIdentifier(userObjectSid, 0);

                var accessRight = FileSystemRights.FullControl;
                bool Success;
                var folderInheritanceFlags = InheritanceFlags.None;
                folderInheritanceFlags = InheritanceFlags.None;

                var dirInfo = new DirectoryInfo(folderPath);
                var directorySecurity = dirInfo.GetAccessControl();

                // First rule: full control on the folder itself only; Set replaces the existing
                // allow rules for this SID.
                var accessRule1 = new FileSystemAccessRule(sid, accessRight, folderInheritanceFlags, PropagationFlags.NoPropagateInherit, AccessControlType.Allow);
                directorySecurity.ModifyAccessRule(AccessControlModification.Set, accessRule1, out Success);

                var folderInheritanceFlags2 = InheritanceFlags.None;
                folderInheritanceFlags2 = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;

                // Second rule: full control inherited by subfolders and files, but as InheritOnly
                // it does not apply to the folder itself; Add keeps it alongside the first rule.
                var accessRule2 = new FileSystemAccessRule(sid, accessRight, folderInheritanceFlags2, PropagationFlags.InheritOnly, AccessControlType.Allow);
                directorySecurity.ModifyAccessRule(AccessControlModification.Add, accessRule2, out Success);

                // Writes both rules to the folder in one call.
                dirInfo.SetAccessControl(directorySecurity);

                directorySecurity.SetOwner(sid);
            }
            catch
            {
            }
        }

        private bool IsUserGroupMember(string userName, string groupName)
        {
            bool success = false;

            // Only directory COM errors are turned into false; other exceptions reach the caller.
            try
            {
                using DirectorySearcher search = new DirectorySearcher(
                    this.SearchRoot
                );
                // The user is matched by either cn or sAMAccountName; if several match, only the
                // first result's memberOf values are checked, and a user who is not found gives
                // false.
                search.Filter = $"(&(objectClass=user)(|(cn={EscapeLdapFilterValue(userName)})(sAMAccountName={EscapeLdapFilterValue(userName)})))";
                SearchResult result = search.FindOne();
                if (result != null)
                {
                    foreach (string groupNameFromList in result.Properties["memberOf"])
                    {
                        // This is a case-insensitive substring test on each memberOf distinguished
                        // name. A group name that appears inside another group's DN, or inside an
                        // OU part of it, also counts as a match.
                        if (groupNameFromList.Contains(groupName, StringComparison.OrdinalIgnoreCase))
                        {
                            success = true;
                            break;
                        }
                    }
                }

            }
            catch (DirectoryServicesCOMException)
            {
                success = false;
            }
            return success;
        }

        private string SetPropertiesForGroup(string groupName, ADGroupDetail props)
        {
            string error = "";
            try
            {
                // Looks up an existing group by its exact, escaped SAMAccountName before choosing
                // between update and create.
                DirectorySearcher search = new DirectorySearcher(
                    this.SearchRoot,
                    $"(&(objectClass=group)(SAMAccountName={EscapeLdapFilterValue(groupName)}))"
                );

                SearchResult result = search.FindOne();

                // A manager name is resolved to that user's distinguished name and written back
                // into props, so the caller's ADGroupDetail is changed; any exception from the
                // lookup lands in the catch below and becomes the returned error.
                if (!string.IsNullOrEmpty(props.ManagedByName))
                {
                    var operations = new Users(context);

                    props.ManagedByName = operations.GetUserProperties(props.ManagedByName).DistinguishedName;
                }

                // Existing group: the hit is reopened with the configured account and
                // ADGroupDetail.Save writes props to it.
                if (result != null)
                {
                    DirectoryEntry dirEntry = new DirectoryEntry(
                        result.Path,
                        this.Credentials.LDAPUser,
                        this.Credentials.LDAPPassword
                    );

                    ADGroupDetail.Save(dirEntry, props);
                }
                else
                {
                    using DirectoryEntry childContainer = new DirectoryEntry(
                        this.Credentials.LDAPPath,
                        this.Credentials.LDAPUser,
                        this.Credentials.LDAPPassword
                    );

                    // New group: created as CN=<groupName> directly under LDAPPath, with
                    // sAMAccountName set to the same value, and committed before
                    // ADGroupDetail.Save receives it, so the object already exists in the
                    // directory at that point.
                    var child = childContainer.Children.Add($"CN={groupName}", "group");
                    child.Properties["sAMAccountName"].Add(groupName);

                    child.CommitChanges();

                    ADGroupDetail.Save(child, props);
                }
            }
            catch (Exception ex)
            {
                // Errors are returned as text instead of being thrown; an empty string means
                // success.
                error = GetExceptionMessage(ex);
            }
            return error;
        }

        /// <summary>
        /// Counts a group's members with the same two-step domain attempt as GetGroup; a not-found
        /// exception from the first attempt also triggers the retry, while one from the retry
        /// propagates.
        /// </summary>
        private int GroupMembersCount(string groupName)
        {
            try
            {
                using PrincipalContext principalContext = new PrincipalContext(
                    ContextType.Domain,
                    this.Credentials.DomainName,
                    this.Credentials.LDAPUser,
                    this.Credentials.LDAPPassword
                );
                return (PrincipalGroup(principalContext, groupName));
            }
            catch
            {
                string adDomain = this.Credentials.DomainName.Replace(".local", "");
                using PrincipalContext principalContext = new PrincipalContext(
                    ContextType.Domain,
                    adDomain,
                    this.Credentials.LDAPUser,
                    this.Credentials.LDAPPassword
                );
                return (PrincipalGroup(principalContext, groupName));
            }
        }
        /// <summary>
        /// Throws when FindByIdentity finds no group, so a missing group is never reported as zero
        /// members.
        /// </summary>
        private int PrincipalGroup(PrincipalContext principalContext, string groupName)
        {
            GroupPrincipal group = GroupPrincipal.FindByIdentity(principalContext, groupName);
            if (group == null)
            {
                throw new Exception("Group '" + groupName + "' not found");
            }
            return (group.Members.Count);
        }

        /// <summary>
        /// Test if the current credentials can connect in AD
        /// </summary>
        /// <returns></returns>
        public bool TestCredentials()
        {
            // Binds to the domain without credentials and asks it to validate the configured
            // account, first with DomainName and then with ".local" removed. A rejected password
            // and any exception from both attempts give false.
            try
            {
                try
                {
                    using PrincipalContext principalContext = new PrincipalContext(ContextType.Domain, this.Credentials.DomainName);
                    return principalContext.ValidateCredentials(this.Credentials.LDAPUser, this.Credentials.LDAPPassword);
                }
                catch
                {
                    string adDomain = this.Credentials.DomainName.Replace(".local", "");
                    using PrincipalContext principalContext = new PrincipalContext(ContextType.Domain, adDomain);
                    return principalContext.ValidateCredentials(this.Credentials.LDAPUser, this.Credentials.LDAPPassword);
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
