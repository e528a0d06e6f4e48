/*
 * Exposes Active Directory user tasks as workflow operations: reading and writing user attributes,
 * listing users and group members, finding users whose passwords are about to expire, checking
 * whether a name exists, deleting users, resetting passwords and listing a user's groups. Most
 * methods build an LDAP filter with EscapeLdapFilterValue, run a DirectorySearcher rooted at
 * SearchRoot, then open each hit as a DirectoryEntry bound with Credentials.LDAPUser and
 * LDAPPassword and map it through ADUserDetail.Get, ADGroupDetail.Get or ADProperties.GetProperty.
 * RemoveUser instead goes through a PrincipalContext. Error handling differs per method: some
 * rethrow, some return an empty string or a partial list, and some return a message from
 * GetExceptionMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Security.Principal;
using System.Text;
using Elberix.Connector.AD.Areas.Operations.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

namespace Elberix.Connector.AD.Areas.Operations
{
    public partial class ActiveDirectoryOperations
    {

        public partial class Users : ActiveDirectoryOperations
        {

            /// <summary>
            /// Looks up one user by sAMAccountName and maps the entry to ADUserDetail. Returns null
            /// on a miss or a swallowed failure only when throwOnError is explicitly false.
            /// </summary>
            [Operation("B8532B15-BD64-457C-A478-742F62E9D406")]
            [HasSideEffects(false)]
            [DisplayName("Get user's properties")]
            [Description("Get User's properties")]
            [Obsolete]
            public ADUserDetail GetUserProperties(
                [InputParameter("91811741-A622-4E49-A834-0D1809D4B686")][ParameterDisplayName("Username")] string userName,
                [InputParameter("30CC9838-ACC5-464D-B150-16D6F7438DB0")][ParameterDisplayName("Break workflow on error")] bool? throwOnError = true)
            {
                // Stays null when the name is empty, when nothing matches, or when an exception
                // was swallowed; the check after the try turns all three into the same "not found"
                // exception.
                ADUserDetail user = null;
                try
                {
                    using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
                    {
                        // A null or empty name skips the search, so with throwOnError set the
                        // caller gets "No user named '' was found." rather than a directory error.
                        if (!string.IsNullOrEmpty(userName))
                        {
                            // Escaping keeps input from changing the filter, e.g. "a*b" becomes
                            // "a\2ab" and matches that literal name instead of acting as a
                            // wildcard.
                            searcher.Filter = string.Format("(&(objectClass=user)(sAMAccountName={0}))", EscapeLdapFilterValue(userName));
                            SearchResult result = searcher.FindOne();
                            if (result != null)
                            {
                                // The found path is reopened with the configured LDAP credentials,
                                // and the entry is disposed as soon as ADUserDetail.Get has read
                                // it.
                                using (var de = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
                                {

                                    user = ADUserDetail.Get(de);
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // A null throwOnError counts as true; only an explicit false suppresses the
                    // rethrow.
                    if (throwOnError != false)
                    {
                        throw;
                    }
                }

                // Reached after a suppressed exception too, so with throwOnError false every kind
                // of failure ends in a null return.
                if (user == null)
                {
                    if (throwOnError != false)
                    {
                        throw new Exception("No user named '" + userName + "' was found.");
                    };
                }
                return user;
            }


            /// <summary>
            /// Reads one attribute of one user as a string through ADProperties.GetProperty.
            /// </summary>
            [Operation("11F59697-8E94-4785-86AB-C9F2647D0A87")]
            [HasSideEffects(false)]
            [DisplayName("Get user property")]
            [Description("Get User property. Returns empty string if operation fails (due to user not existing, property not existing or other issues)")]
            [Obsolete]
            public string GetUserProperty(
                [InputParameter("7F76E3B2-4345-4166-87DB-367031CC0D7B")][ParameterDisplayName("Username")] string userName,
                [InputParameter("B318E04D-A3C6-4E4A-AFC4-276C9C4A7F90")][ParameterDisplayName("Property name")] string propertyName)
            {
                // Every failure path, whether empty name, no match or exception, returns
                // string.Empty, so callers cannot tell a missing user from an empty attribute.
                try
                {
                    using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
                    {
                        if (!string.IsNullOrEmpty(userName))
                        {
                            searcher.Filter = "(&(objectClass=user)(sAMAccountName=" + EscapeLdapFilterValue(userName) + "))";
                            SearchResult result = searcher.FindOne();
                            if (result != null)
                            {
                                using (var de = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
                                {
                                    // The property value is computed before the using block
                                    // disposes the entry, so the returned string does not depend
                                    // on the open entry.
                                    return ADProperties.GetProperty(de, propertyName);
                                }
                            }
                        }
                    }
                }
                catch
                {
                    return string.Empty;
                }

                return string.Empty;
            }

            /// <summary>
            /// Writes one attribute of one user. Returns an empty string on success and a message
            /// otherwise, rather than throwing.
            /// </summary>
            [Operation("AE0C3AFB-0275-41A5-B4D4-9D6D6620BBE0")]
            [HasSideEffects(true)]
            [DisplayName("Set user property")]
            [Obsolete]
            public string SetUserProperty(
                [InputParameter("70902807-9E63-4CA1-A217-006EF034309E")][ParameterDisplayName("Username")] string userName,
                [InputParameter("9EA93CAD-DB2F-41CB-8B68-E6DD98D707A9")][ParameterDisplayName("Property name")] string propertyName,
                [InputParameter("137881F2-A47A-4CC6-8836-CFD7B54C05E1")][ParameterDisplayName("Value")] string value)
            {
                try
                {
                    using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
                    {
                        if (!string.IsNullOrEmpty(userName))
                        {
                            searcher.Filter = "(&(objectClass=user)(sAMAccountName=" + EscapeLdapFilterValue(userName) + "))";
                            SearchResult result = searcher.FindOne();
                            if (result != null)
                            {
                                using (var de = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
                                {
                                    // Assigning Value replaces all existing values of the
                                    // attribute with this single string; nothing reaches the
                                    // directory until CommitChanges runs.
                                    de.Properties[propertyName].Value = value;
                                    de.CommitChanges();
                                }
                            }
                            else
                            {
                                return $"User '{userName}' not found";
                            }
                        }
                        else
                        {
                            return "No 'Username' provided";
                        }
                    }
                }
                catch (Exception e)
                {
                    // Directory errors, such as an unknown attribute name or a rejected value,
                    // come back as the text from GetExceptionMessage instead of propagating.
                    return GetExceptionMessage(e);
                }

                // Only the path through a successful CommitChanges gets here; every other outcome
                // returned a message earlier.
                return string.Empty;
            }



            /// <summary>
            /// Lists each member of a group with the value of one named attribute.
            /// </summary>
            [Operation("B2E3C147-2D3E-4845-ADCF-A8A4A907036E")]
            [HasSideEffects(false)]
            [DisplayName("Get all properties for users in group")]
            [Description("Get property values for users in group, property names are separated by provided delimiter. Returns empty list if any errors occurs.")]
            [Obsolete]
            public List<ADUserWithProperty> GetPropertyForUsersInGroup(
                [InputParameter("5C5003DC-92C5-4463-B253-44112383ECEF")][ParameterDisplayName("Group name")] string groupName,
                [InputParameter("604CB665-EAC3-42B0-8649-8D19FDB456B5")][ParameterDisplayName("Property name")] string propertyName)
            {
                // Entries are added one member at a time and the catch is empty, so a failure
                // part-way through returns the members already processed rather than an empty
                // list.
                var ret = new List<ADUserWithProperty>();

                try
                {
                    using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
                    {
                        // No objectCategory is given, so any object whose class includes group and
                        // whose account name matches is taken, and only the first hit is used.
                        searcher.Filter = string.Format("(&(objectClass=group)(SAMAccountName={0}))", EscapeLdapFilterValue(groupName));
                        SearchResult result = searcher.FindOne();
                        if (result != null)
                        {
                            using (var de = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
                            {
                                // Invoke calls the ADSI "members" method on the group and yields
                                // native objects, each wrapped in its own DirectoryEntry below;
                                // every member goes through ADUserDetail.Get whatever its object
                                // class.
                                object members = de.Invoke("members");
                                foreach (object member in (IEnumerable)members)
                                {
                                    using (var obEntry = new DirectoryEntry(member))
                                    {
                                        // LoginName comes from the ADUserDetail mapping, while the
                                        // value is read directly from the same entry by name.
                                        ADUserDetail user = ADUserDetail.Get(obEntry);
                                        var userProp = new ADUserWithProperty()
                                        {
                                            LoginName = user.LoginName,
                                            PropertyName = propertyName,
                                            PropertyValue = ADProperties.GetProperty(obEntry, propertyName)
                                        };

                                        ret.Add(userProp);
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                return ret;
            }


            /// <summary>
            /// Like GetPropertyForUsersInGroup, but reads several attributes named in one delimited
            /// string and returns their values joined with the same delimiter.
            /// </summary>
            [Operation("B47F4093-B01B-493D-A2DA-0518E091D14A")]
            [HasSideEffects(false)]
            [DisplayName("Get property values for users in group")]
            [Description("Get property values for users in group, property names are separated by provided delimiter.  Returns empty list if any errors occurs.")]
            [Obsolete]
            public List<ADUserWithProperties> GetPropertyForUsersInGroupExt(
                [InputParameter("1E2D6CF3-0DB4-439F-BE7D-59ED84BF6534")][ParameterDisplayName("Group name")] string groupName,
                [InputParameter("08F66616-0EB8-45D7-A8EA-65D83C922D57")][ParameterDisplayName("Property names")] string propertyNames,
                [InputParameter("182DB2E2-F44E-4D43-A201-420EC13E24F6")][ParameterDisplayName("Delimiter")] string delimiter)
            {
                // As in the single-property version, the empty catch means a failure part-way
                // through yields the members processed so far.
                var ret = new List<ADUserWithProperties>();

                try
                {
                    using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
                    {
                        searcher.Filter = string.Format("(&(objectClass=group)(SAMAccountName={0}))", EscapeLdapFilterValue(groupName));
                        SearchResult result = searcher.FindOne();
                        if (result != null)
                        {
                            using (var de = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
                            {
                                object members = de.Invoke("members");
                                foreach (object member in (IEnumerable)members)
                                {
                                    using (var obEntry = new DirectoryEntry(member))
                                    {
                                        ADUserDetail user = ADUserDetail.Get(obEntry);
                                        // The split is repeated for every member and gives the
                                        // same array each time. Empty pieces are dropped, e.g.
                                        // "mail;;title" with ";" gives ["mail","title"], while
                                        // PropertyNames keeps the raw input, so names and values
                                        // can differ in count.
                                        string[] properties = propertyNames.Split(new string[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);
                                        var userProperties = new ADUserWithProperties()
                                        {
                                            LoginName = user.LoginName,
                                            PropertyNames = propertyNames,
                                            Delimiter = delimiter
                                        };
                                        var sb = new StringBuilder();
                                        // Values are written in the order of the split names, so
                                        // the nth value belongs to the nth non-empty name.
                                        for (var i = 0; i < properties.Length; i++)
                                        {
                                            string propertyName = properties[i];
                                            sb.Append(ADProperties.GetProperty(obEntry, propertyName));
                                            // The delimiter goes only between values: three names
                                            // produce "a;b;c" with two delimiters, and one name
                                            // produces no delimiter.
                                            if (i < properties.Length - 1)
                                            {
                                                sb.Append(delimiter);
                                            }
                                        }
                                        userProperties.PropertyValues = sb.ToString();
                                        ret.Add(userProperties);
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                return ret;
            }


            /// <summary>
            /// Returns every person-class user under SearchRoot, in search order, with no error
            /// handling.
            /// </summary>
            [Operation("0C252487-EB2D-49AD-8998-2D3557A9DDD8")]
            [HasSideEffects(false)]
            [DisplayName("Get users")]
            [Description("Get Users from  Active Directory")]
            [Obsolete]
            public List<ADUserDetail> GetUsers()
            {
                // There is no try here, so search or binding failures propagate to the caller,
                // unlike the group methods.
                var users = new List<ADUserDetail>();
                using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
                {
                    searcher.SearchScope = SearchScope.Subtree;
                    // objectCategory=person keeps computer accounts out, since those also carry
                    // objectClass=user.
                    searcher.Filter = "(&(objectCategory=person)(objectClass=user))";
                    // The using covers the whole if statement, so the result collection is
                    // disposed after all entries are mapped.
                    using (SearchResultCollection results = searcher.FindAll())
                    if (results != null)
                    {
                        foreach (SearchResult result in results)
                        {
                            using (var de = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
                            {
                                ADUserDetail user = ADUserDetail.Get(de);
                                users.Add(user);
                            }
                        }
                    }
                }
                return users;
            }

            /// <summary>
            /// Maps every member of the named group to ADUserDetail and sorts the result by
            /// LoginName.
            /// </summary>
            [Operation("8D0602E3-82AF-4C59-990C-DE3DEF917944")]
            [HasSideEffects(false)]
            [DisplayName("Get users for group")]
            [Description("Get all Users for given Group")]
            [Obsolete]
            public List<ADUserDetail> GetUsersForGroup(
                [InputParameter("527CDD89-83B4-4060-B356-C0D4E1411E78")][ParameterDisplayName("Group name")] string groupName)
            {
                // The catch is empty, so an unknown group or a failure yields an empty or partial
                // list, which is still sorted.
                var users = new List<ADUserDetail>();

                try
                {
                    using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
                    {
                        searcher.Filter = string.Format("(&(objectClass=group)(SAMAccountName={0}))", EscapeLdapFilterValue(groupName));
                        SearchResult result = searcher.FindOne();
                        if (result != null)
                        {
                            using (var de = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
                            {
                                object members = de.Invoke("members");
                                foreach (object member in (IEnumerable)members)
                                {
                                    using (var obEntry = new DirectoryEntry(member))
                                    {
                                        ADUserDetail user = ADUserDetail.Get(obEntry);
                                        users.Add(user);
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                // Sorting uses the default comparer on LoginName; GetUsers, by contrast, keeps
                // search order.
                return users.OrderBy(a => a.LoginName).ToList();
            }

            /// <summary>
            /// Returns users whose password expiry falls between today and the given number of days
            /// ahead, as decided by the filter from GetExpirationFilter.
            /// </summary>
            [Operation("911088E8-AEA8-485D-A463-A89D9005E4AF")]
            [HasSideEffects(false)]
            [DisplayName("Get users with password about to expire")]
            [Description("Gets the users with password about to expire")]
            [Obsolete]
            public List<ADUserDetail> GetUsersWithPasswordAboutToExpire(
                [InputParameter("F0582036-CF3E-4DE3-852C-C05C89707C4B")][ParameterDisplayName("Days to expire")] int daysToExpire)
            {
                var users = new List<ADUserDetail>();

                // TimeSpan.MinValue is taken as meaning passwords never expire, in which case no
                // search is run and the list is empty.
                TimeSpan maxPwdAge = GetMaxPwdAge();

                //do not check if password does not expire
                if (maxPwdAge == TimeSpan.MinValue)
                {
                    return users;
                }

                using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
                {


                    // The window starts at midnight today and ends at midnight daysToExpire days
                    // later, e.g. 7 gives today 00:00 to the same time a week on; both bounds and
                    // the maximum age go into GetExpirationFilter.
                    searcher.Filter = GetExpirationFilter(DateTime.Today, DateTime.Today.AddDays(daysToExpire), maxPwdAge);
                    using (SearchResultCollection results = searcher.FindAll())
                    if (results != null)
                    {
                        foreach (SearchResult result in results)
                        {
                            // Each result is rebound with the configured credentials and disposed
                            // after mapping; there is no try, so failures propagate.
                            using (var de = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
                            {
                                ADUserDetail user = ADUserDetail.Get(de);
                                users.Add(user);
                            }
                        }
                    }
                }
                return users;
            }

            /// <summary>
            /// Checks whether any object at all, user, group or computer, under SearchRoot has the
            /// given account name.
            /// </summary>
            [Operation("AAEEA6E0-2681-4560-B5C5-A813D15F9548")]
            [HasSideEffects(false)]
            [DisplayName("Object exists")]
            [Description("Checks if object with given name exists in Active Directory")]
            [Obsolete]
            public bool ObjectExists(
                [InputParameter("E31D8189-4235-4B0B-8278-A407032549A7")][ParameterDisplayName("Object name")] string objectName)
            {
                bool ret;
                using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
                {
                    // The filter has no objectClass term, so a group with that name also makes the
                    // method return true.
                    searcher.Filter = string.Format("(&(SAMAccountName={0}))", EscapeLdapFilterValue(objectName));
                    searcher.SearchScope = SearchScope.Subtree;
                    SearchResult result = searcher.FindOne();
                    ret = result != null;
                }
                return ret;
            }


            /// <summary>
            /// Deletes a user found by identity through a PrincipalContext. Returns an empty string
            /// on success or when the user does not exist, and an error message only if both
            /// attempts fail.
            /// </summary>
            [Operation("752AFAFA-AF8D-4A85-A9D5-8D2263EB7517")]
            [HasSideEffects(true)]
            [DisplayName("Remove user")]
            [Description("Removes User from Active Directory. Returns empty string if succesful.")]
            [Obsolete]
            public string RemoveUser([InputParameter("006267C4-CCC4-4B4D-AABC-A8A67931AE29")][ParameterDisplayName("Username")] string userName)
            {
                // Only the second attempt's error is ever appended; an exception from the first
                // attempt is discarded.
                var sb = new StringBuilder();
                try
                {
                    using (PrincipalContext principalContext = new PrincipalContext(ContextType.Domain, Credentials.DomainName, Credentials.LDAPUser, Credentials.LDAPPassword))
                    {
                        // FindByIdentity matches the name against several identity forms, not just
                        // sAMAccountName; a null result means nothing is deleted and no message is
                        // produced.
                        UserPrincipal user = UserPrincipal.FindByIdentity(principalContext, userName);
                        if (user != null)
                        {
                            user.Delete();
                        }
                    }
                }
                catch (Exception)
                {
                    try
                    {
                        // The retry drops ".local" from the configured domain, e.g. "corp.local"
                        // becomes "corp"; Replace removes every occurrence, not just a trailing
                        // one.
                        var domain = Credentials.DomainName.Replace(".local", "");
                        using (PrincipalContext principalContext = new PrincipalContext(ContextType.Domain, domain, Credentials.LDAPUser, Credentials.LDAPPassword))
                        {
                            UserPrincipal user = UserPrincipal.FindByIdentity(principalContext, userName);
                            if (user != null)
                            {
                                user.Delete();
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                        // The message from the fallback failure is the method's only error report.
                        sb.Append(GetExceptionMessage(ex));
                    }

                }
                return sb.ToString();
            }

            /// <summary>
            /// Sets a new password without the old one through the ADSI SetPassword method. Returns
            /// an empty string on success or a message on failure.
            /// </summary>
            [Operation("C62F2407-434E-4C5B-B86E-76FEB9D71FDC")]
            [HasSideEffects(true)]
            [DisplayName("Reset user password")]
            [Description("Changes password for User. Returns empty string if succesful.")]
            [Obsolete]
            public string ResetUserPassword(
                [InputParameter("97FF0DF2-3ADC-454B-8713-C41E699519A2")][ParameterDisplayName("Username")] string userName,
                [InputParameter("9C2A9845-805E-451A-9940-392779FFCC9E")][ParameterDisplayName("New password")] string password)
            {
                var sb = new StringBuilder();
                try
                {
                    using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
                    {
                        // An empty name or an unmatched name leaves the StringBuilder empty, so
                        // those cases return the same empty string as success.
                        if (!string.IsNullOrEmpty(userName))
                        {
                            searcher.Filter = "(&(objectClass=user)(sAMAccountName=" + EscapeLdapFilterValue(userName) + "))";
                            SearchResult result = searcher.FindOne();
                            if (result != null)
                            {
                                // GetDirectoryEntry binds with the searcher's root credentials
                                // rather than opening a new entry with Credentials as the other
                                // methods do.
                                var de = result.GetDirectoryEntry();
                                // A null password is passed as an empty string, so SetPassword is
                                // always called with a string argument.
                                de.Invoke("SetPassword", password ?? "");
                                de.CommitChanges();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    sb.Append(GetExceptionMessage(e));
                }

                return sb.ToString();
            }

            /// <summary>
            /// Lists the groups a user belongs to, mapped through ADGroupDetail.Get.
            /// </summary>
            [Operation("C21BDB4F-8B6B-47F2-B272-E9F55BE06766")]
            [HasSideEffects(false)]
            [DisplayName("Retrieve groups for user account")]
            [Description("Get Groups where specified User exists.")]
            [Obsolete]
            public List<ADGroupDetail> RetrieveGroupsForUserAccount(
                [InputParameter("812FC24D-2D4C-4121-BBCF-681E01D291C6")][ParameterDisplayName("Username")] string userName)
            {
                var ret = new List<ADGroupDetail>();

                // The filter has no objectClass term, so the first object of any class with that
                // account name is used, and there is no try, so errors reach the caller.
                using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot, "(sAMAccountName=" + EscapeLdapFilterValue(userName) + ")"))
                {
                    SearchResult result = searcher.FindOne();
                    if (result != null)
                    {
                        using (var de = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
                        {
                            // Invoke calls the ADSI "Groups" method on the user; each native group
                            // object is wrapped in a DirectoryEntry before mapping.
                            object groups = de.Invoke("Groups");
                            foreach (object member in (IEnumerable)groups)
                            {
                                var dl = new DirectoryEntry(member);
                                ADGroupDetail group = ADGroupDetail.Get(dl);
                                ret.Add(group);
                            }
                        }
                    }
                }
                return ret;
            }

            /// <summary>
            /// Escapes characters that would otherwise change an LDAP filter's structure:
            /// backslash, asterisk, both parentheses and NUL each become a backslash plus two hex
            /// digits. Every other character, including non-ASCII, is copied unchanged.
            /// </summary>
            private static string EscapeLdapFilterValue(string value)
            {
                // Null or empty input is returned as is; inside string.Format a null becomes an
                // empty value in the filter.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                var sb = new StringBuilder();
                // Each character is handled on its own, e.g. "J(ohn)" becomes "J\28ohn\29".
                foreach (char c in value)
                {
                    switch (c)
                    {
                        // Backslash has to be escaped too, because the other escapes begin with
                        // one.
                        case '\\':
                            sb.Append("\\5c");
                            break;
                        case '*':
                            sb.Append("\\2a");
                            break;
                        case '(':
                            sb.Append("\\28");
                            break;
                        case ')':
                            sb.Append("\\29");
                            break;
                        case '\0':
                            sb.Append("\\00");
                            break;
                        default:
                            sb.Append(c);
                            break;
                    }
                }
                return sb.ToString();
            }

        }

    }
}
