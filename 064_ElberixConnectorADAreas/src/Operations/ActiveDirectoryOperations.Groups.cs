/*
 * Exposes the obsolete group operations of the Active Directory connector, each a workflow
 * operation identified by its attribute ids. Lookups by SAMAccountName go through a
 * DirectorySearcher over the inherited SearchRoot. Each hit is reopened as a DirectoryEntry with
 * the configured LDAP account and turned into an ADGroupDetail; GetGroup instead looks the group
 * up through a PrincipalContext. Creating a group is handed to the base class's
 * SetPropertiesForGroup, which updates an existing group or adds a new one. The lookups that take
 * throwOnError share one rule: a null or true value turns a missing group into an exception, while
 * false returns null.
 */
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Runtime.InteropServices;

namespace Elberix.Connector.AD.Areas.Operations
{
    public partial class ActiveDirectoryOperations

    {
        /// <summary>
        /// Methods for managing Groups
        /// </summary>
        [Description("Methods for managing Groups")]
        [DisplayName("Groups (obsolete)")]
        [Container(id: "94320287-F9C9-416F-8919-B0A1E53F77E7", 9)]
        public partial class Groups : ActiveDirectoryOperations
        {
            /// <summary>
            /// Nested operation class; the base constructor copies the connection settings from the
            /// context into Credentials, so every method here uses the same domain, path and
            /// account.
            /// </summary>
            public Groups(ExecutionContext<ADConnectorConfiguration> context) : base(context) { }

            /// <summary>
            /// Creates Active Directory Group
            /// </summary>
            /// <param name="loginName"> Login name of the Group </param>
            /// <param name="emailAddress"> E-mail address of the Group </param>
            /// <param name="managedByName"> Name of the user managing the Group </param>
            /// <param name="groupType"> Group type </param>
            /// <param name="securityGroup"> Security group </param>
            /// <param name="description"> Description of the Group </param>
            /// <param name="notes"> Notes of the Group </param>
            /// <returns></returns>
            [DisplayName("Create group")]
            [Description("Creates Active Directory Group")]
            [HasSideEffects(true)]
            [Operation(id: "144C05DE-12A0-4EF1-B4EE-4258887B9CAA")]
            [Obsolete]
            public string CreateGroup([InputParameter("CB69FF34-E8F4-4282-9D9F-F5B8959BC3B7")][ParameterDisplayName("Group name")] string loginName, [Optional][InputParameter("0F4CEE80-E63F-441B-936C-B784B9151E07")][ParameterDisplayName("Email address")] string emailAddress, [Optional][InputParameter("BE04C6A4-A7BF-4E5B-87F4-DDE99F35323C")][ParameterDisplayName("Managed by name")] string managedByName, [Optional][InputParameter("76D87633-B4ED-4B8C-BEA6-8E8A5D07F15E")][ParameterDisplayName("Group type")] string groupType, [Optional][InputParameter("9FA6767D-7EBA-49D3-BE72-56D31DDA94E5")][ParameterDisplayName("Security group")] bool securityGroup, [Optional][InputParameter("A0C4CB12-689F-45E8-87D8-514EBC377C92")][ParameterDisplayName("Description")] string description, [InputParameter("B467C2B3-D07D-4334-9722-D46ADB4D27C8")][ParameterDisplayName("Notes")] string notes)
            {
                // Gathers the inputs into one ADGroupDetail so SetPropertiesForGroup can write
                // them together; notes has no Optional attribute, unlike the other text inputs, so
                // callers must supply it.
                var grp = new ADGroupDetail
                {
                    LoginName = loginName,
                    EmailAddress = emailAddress,
                    ManagedByName = managedByName,
                    GroupType = groupType,
                    SecurityGroup = securityGroup,
                    Description = description,
                    Notes = notes
                };

                // The group name doubles as the lookup key: if a group with that SAMAccountName
                // exists it is updated, otherwise it is created under the configured LDAP path.
                // The result is an empty string on success or the error text from
                // GetExceptionMessage, so failures are reported rather than thrown.
                return SetPropertiesForGroup(grp.LoginName, grp);
            }

            /// <summary>
            /// Gets a certain group from Active Directory
            /// </summary>
            /// <param name="groupName"> Name of the Group </param>
            /// <param name="throwOnError">Indicate whether to throw an exception when a group is not found. If this value is not provided, the method will throw an exception.</param>
            /// <returns></returns>
            [DisplayName("Get group")]
            [Description("Gets a certain group from Active Directory")]
            [HasSideEffects(false)]
            [Operation(id: "509B88F0-A590-435E-81EB-66B91E7AB6A5")]
            [Obsolete]
            public GroupPrincipal GetGroup([InputParameter("2BE6AB6B-C349-4908-851A-8C245672B723")][ParameterDisplayName("Group name")] string groupName, [InputParameter("B43CE803-F109-4952-A9B8-2C5AFE7FC0D0")][ParameterDisplayName("Break workflow on error")] bool? throwOnError = true)
            {
                // Stays null when both lookups throw and throwOnError is false, or when
                // FindByIdentity finds nothing.
                GroupPrincipal group = null;
                try
                {
                    // Two attempts: first the configured DomainName, then, on any exception, the
                    // same name with every ".local" removed, e.g. "corp.local" becomes "corp". An
                    // exception from FindByIdentity itself, not only from building the context,
                    // also triggers the retry.
                    try
                    {
                        PrincipalContext principalContext = new PrincipalContext(
                            ContextType.Domain,
                            this.Credentials.DomainName,
                            this.Credentials.LDAPUser,
                            this.Credentials.LDAPPassword
                        );
                        group = PrincipalGroupe(principalContext, groupName);
                    }
                    catch
                    {
                        string adDomain = this.Credentials.DomainName.Replace(".local", "");
                        PrincipalContext principalContext = new PrincipalContext(
                            ContextType.Domain,
                            adDomain,
                            this.Credentials.LDAPUser,
                            this.Credentials.LDAPPassword
                        );
                        group = PrincipalGroupe(principalContext, groupName);
                    }
                }
                catch
                {
                    // Reached only when the retry also throws; a null throwOnError counts as true,
                    // so the exception is rethrown unless the caller passed false.
                    if (!throwOnError.HasValue || throwOnError == true)
                    {
                        throw;
                    }
                }
                // FindByIdentity returns null rather than throwing when no group matches, so this
                // check turns an absent group into the not-found exception, again unless
                // throwOnError is false.
                if (group == null)
                {
                    if (!throwOnError.HasValue || throwOnError == true)
                    {
                        throw new Exception("No group named '" + groupName + "' was found.");
                    }
                }
                return group;
            }

            /// <summary>
            /// Shared by both branches above; FindByIdentity matches the name against any identity
            /// form it recognises, not only SAMAccountName.
            /// </summary>
            private GroupPrincipal PrincipalGroupe(PrincipalContext context, string groupName)
            {
                return GroupPrincipal.FindByIdentity(context, groupName);
            }

            /// <summary>
            /// Get information about specified Group.
            /// </summary>
            /// <param name="groupName"> Name of the Group </param>
            /// <param name="throwOnError">Indicate whether to throw an exception when a group is not found. If this value is not provided, the method will throw an exception.</param>
            /// <returns></returns>
            [DisplayName("Get group properties")]
            [Description("Get information about specified Group.")]
            [HasSideEffects(false)]
            [Operation(id: "BEE46A0B-042F-4616-B906-20A5714CBDB2")]
            [Obsolete]
            public ADGroupDetail GetGroupProperties([InputParameter("BF171DB9-38D3-4315-8A2D-D136EBEBF37A")][ParameterDisplayName("Group name")] string groupName, [InputParameter("7F8CD328-AC18-4D6D-8875-12CC1E746752")][ParameterDisplayName("Break workflow on error")] bool? throwOnError = true)
            {
                // Assigned on every path below: null when no group is found or anything throws.
                ADGroupDetail group;
                try
                {
                    using DirectorySearcher search = new DirectorySearcher(
                        this.SearchRoot
                    );
                    // The name is escaped so characters such as * or ( are matched literally;
                    // FindOne returns the first match or null.
                    search.Filter = $"(&(objectClass=group)(SAMAccountName={EscapeLdapFilterValue(groupName)}))";
                    SearchResult result = search.FindOne();
                    // The hit is reopened with the configured account before ADGroupDetail.Get
                    // reads it.
                    if (result != null)
                    {
                        using DirectoryEntry dirEntry = new DirectoryEntry(
                            result.Path,
                            this.Credentials.LDAPUser,
                            this.Credentials.LDAPPassword
                        );

                        group = ADGroupDetail.Get(dirEntry);
                    }
                    else
                    {
                        group = null;
                    }

                }
                catch (Exception)
                {
                    // Any failure, including a connection or bind error, is folded into null, so
                    // with throwOnError true it surfaces as the not-found message rather than the
                    // original exception.
                    group = null;
                }

                if (group == null)
                {
                    if (!throwOnError.HasValue || throwOnError == true)
                    {
                        throw new Exception("No group named '" + groupName + "' was found.");
                    }
                }
                return (group);
            }

            /// <summary>
            /// Gets all Groups in Active Directory
            /// </summary>
            /// <returns></returns>
            [DisplayName("Get groups")]
            [Description("Gets all Groups in Active Directory")]
            [HasSideEffects(false)]
            [Operation(id: "B38B8E15-1C97-430F-BFCA-5D041B02559D")]
            [Obsolete]
            public List<ADGroupDetail> GetGroups()
            {
                // Stays empty when the search finds no groups.
                var groupList = new List<ADGroupDetail>();

                using DirectorySearcher search = new DirectorySearcher(
                    this.SearchRoot
                );

                // Matches every group object under SearchRoot, with no further condition.
                search.Filter = $"(&(objectClass=group))";

                using SearchResultCollection results = search.FindAll();
                if (results != null)
                {
                    foreach (SearchResult r in results)
                    {
                        // Each result is reopened with the configured account so ADGroupDetail.Get
                        // can read its properties.
                        using var childDir = new DirectoryEntry(
                            r.Path,
                            this.Credentials.LDAPUser,
                            this.Credentials.LDAPPassword
                        );

                        // Groups are added in the order the search returns them, without a
                        // duplicate check.
                        ADGroupDetail group = ADGroupDetail.Get(childDir);

                        groupList.Add(group);
                    }
                }

                return groupList;
            }

            /// <summary>
            /// Gets groups that meet certain criteria
            /// </summary>
            /// <param name="criteria">String for matching login name, email address and description. Leave criteria blank to get all groups</param>
            /// <param name="onlyEnabled">Get enabled (true), disabled (false) or all (not set)</param>
            /// <returns></returns>
            [DisplayName("Get list of groups based on criteria")]
            [Description("Gets groups that meet certain criteria")]
            [HasSideEffects(false)]
            [Operation(id: "7695731B-4C68-482D-A2BC-2E201E0AF0A1")]
            [Obsolete]
#nullable enable
            public List<ADGroupDetail> GetListOfGroupsBasedOnCriteria([InputParameter("00C1CDF3-E5E0-400C-95E9-36352FFBDB66")][ParameterDisplayName("Criteria")] string criteria, [InputParameter("151DB4A7-18E9-41D6-B888-46A9884B9570")][ParameterDisplayName("Get enabled (true), disabled (false) or all (not set)")] bool? onlyEnabled = default)
            {
                // Criteria filtering happens in memory after the directory search, so every group
                // passing the enabled filter is read before it is tested.
                var groupList = new List<ADGroupDetail>();
                using DirectorySearcher search = new DirectorySearcher(SearchRoot);

                // onlyEnabled chooses among three filters that use the bitwise-AND matching rule
                // on userAccountControl to test bit 2 (account disabled): true excludes objects
                // with the bit set, false keeps only those, and null applies no bit test.
                search.Filter = $"{(onlyEnabled.HasValue ? onlyEnabled.Value ? "(&(objectClass=group)(!(userAccountControl:1.2.840.113556.1.4.803:=2)))" : "(&(objectClass=group)(userAccountControl:1.2.840.113556.1.4.803:=2))" : "(&(objectClass=group))")}";

                using SearchResultCollection results = search.FindAll();
                foreach (SearchResult r in results)
                {
                    using var childDir = new DirectoryEntry(
                        r.Path,
                        this.Credentials.LDAPUser,
                        this.Credentials.LDAPPassword
                    );

                    ADGroupDetail group = ADGroupDetail.Get(childDir);

                    // Null or empty criteria keeps every group from the search; otherwise a group
                    // is kept when its login name, description or e-mail address contains the
                    // criteria case-insensitively, tested in that order. For example, criteria
                    // "Sales" keeps a group whose description is "EU sales team".
                    if (string.IsNullOrEmpty(criteria))
                    {
                        groupList.Add(group);
                    }
                    else if (group.LoginName.ToLower().Contains(criteria.ToLower()) || group.Description.ToLower().Contains(criteria.ToLower()) || group.EmailAddress.ToLower().Contains(criteria.ToLower()))
                    {
                        groupList.Add(group);
                    }
                }

                return groupList;
            }
#nullable restore

            /// <summary>
            /// Gets the name of the list of groups based on criteria by login (SAMAccountName).
            /// </summary>
            /// <param name="criteria">String for matching login name</param>
            /// <returns></returns>
            [DisplayName("Get list of groups based on criteria by login name")]
            [Description("Gets the name of the list of groups based on criteria by login (SAMAccountName).")]
            [HasSideEffects(false)]
            [Operation(id: "D7C28101-23FB-4904-B2BE-BB03E66834F5")]
            [Obsolete]
            public List<ADGroupDetail> GetListOfGroupsBasedOnCriteriaByLoginName([InputParameter("9E3492F8-D1AD-44EB-A07C-29A0A8A21F23")][ParameterDisplayName("Criteria")] string criteria)
            {
                var groupList = new List<ADGroupDetail>();
                using DirectorySearcher search = new DirectorySearcher(
                    this.SearchRoot
                );

                // Only the exact empty string takes the unfiltered branch; any other value becomes
                // a substring pattern.
                if (criteria == "")
                {
                    search.Filter = $"(&(objectClass=group))";
                }
                else
                {
                    // The escaped criteria sits between unescaped wildcards, so it matches
                    // anywhere in the name: "adm" gives sAMAccountName=*adm* and finds
                    // "it-admins", while a literal * typed in the criteria becomes \2a and is not
                    // treated as a wildcard.
                    search.Filter = $"(&(objectClass=group)(sAMAccountName=*{EscapeLdapFilterValue(criteria)}*))";
                }

                using SearchResultCollection results = search.FindAll();
                if (results != null)
                {
                    foreach (SearchResult r in results)
                    {
                        using var childDir = new DirectoryEntry(
                            r.Path,
                            this.Credentials.LDAPUser,
                            this.Credentials.LDAPPassword
                        );

                        ADGroupDetail group = ADGroupDetail.Get(childDir);

                        groupList.Add(group);
                    }
                }

                return groupList;
            }

            /// <summary>
            /// Checks if Group exists in Active Directory
            /// </summary>
            /// <param name="groupName"> Name of the Group </param>
            /// <returns></returns>
            [DisplayName("Group exists")]
            [Description("Checks if Group exists in Active Directory")]
            [HasSideEffects(false)]
            [Operation(id: "A9F55ED0-E13C-4998-B551-F109945927BD")]
            [Obsolete]
            public bool GroupExists([InputParameter("EB71B209-8BA6-4082-AACC-51E850A3E2C0")][ParameterDisplayName("Group name")] string groupName)
            {
                using DirectorySearcher search = new DirectorySearcher(
                    this.SearchRoot
                );
                // Uses the same exact, escaped SAMAccountName filter as GetGroupProperties; one
                // match under SearchRoot is enough, and search errors propagate to the caller.
                search.Filter = $"(&(objectClass=group)(SAMAccountName={EscapeLdapFilterValue(groupName)}))";
                SearchResult result = search.FindOne();

                return result != null;
            }
        }
    }
}
