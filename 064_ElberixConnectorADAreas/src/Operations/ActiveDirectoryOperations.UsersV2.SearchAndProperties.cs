/*
 * Provides workflow operations that search Active Directory users and read or write their
 * attributes through System.DirectoryServices. Each operation builds an LDAP filter under
 * SearchRoot and runs the input text through EscapeLdapFilterValue before adding it. It then runs
 * the search, and for a match most operations open a DirectoryEntry bound with the configured LDAP
 * credentials. Single-user operations match sAMAccountName exactly, while the list operation uses
 * wildcard substring matching. Every result is wrapped in OperationResult. The breakOnError flag
 * decides whether a failure is rethrown or logged as a warning and returned as a failed result.
 */
using Elberix.Connector.Service.Core.Areas.Execution.Exceptions;
using Elberix.Connector.AD.Areas.Operations.ModelV2;
using ADUserDetail = Elberix.Connector.AD.Areas.Operations.ModelV2.ADUserDetail;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Shared.DesignTime.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.Text;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.AD.Areas.Operations.Model;
using Elberix.Connector.Generators.API.OData;

namespace Elberix.Connector.AD.Areas.Operations
{
    public partial class ActiveDirectoryOperations
    {
        public partial class UsersV2 : ActiveDirectoryOperations
        {

            /// <summary>
            /// Get Users that fulfill certain criteria
            /// </summary>
            /// <param name="input">Account name to filter with (partial name is supported), 'Search for' criteria and enabled filter</param>
            /// <param name="breakOnError">If false, errors that occur will not terminate workflow. Instead,
            /// an error will be written to the log and the workflow will continue.</param>
            /// <returns>All users matching criteria provided.  Returns all users if no AccountName or Criteria provided</returns>
            [DisplayName("Get list of users based on criteria")]
            [Description("Get Users that meet certain criteria")]
            [HasSideEffects(false)]
            [Operation("C0AEFB1E-4060-4E18-8A16-920DFA8BEF6B")]
            [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
            [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
            [ODataAction]
            public OperationResult<List<ADUserDetail>> GetListOfUsersBasedOnCriteria(
                [InputParameter("10032764-5521-4DA9-B3CD-D11A1364E2BC", 0)]
                [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
                [ParameterDisplayName("Input")] GetListOfUsersBasedOnCriteriaInput input,
                [InputParameter("48A431CD-4DED-4E30-B6C1-E0698ACD8C06", 0)]
                [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
                [ConfigurationMapping("ThrowOnError")]
                [ParameterDisplayName("Break workflow on error")] Boolean breakOnError = false
            )
            {
                // Starts empty, so a search with no matches returns a successful result holding an
                // empty list rather than a failure.
                var users = new List<ADUserDetail>();
                try
                {
                    // SearchRoot is the base of the search, and the using declaration disposes the
                    // searcher when the try block is left.
                    using var directorySearcher = new DirectorySearcher(SearchRoot);
                    // Picks exactly one base filter, and AccountName takes precedence over
                    // Criteria when both are set. With neither set, every user is returned, and
                    // the objectCategory=person term keeps out computer objects, which in Active
                    // Directory also carry objectClass=user. The two other branches constrain only
                    // objectClass.
                    if (string.IsNullOrEmpty(input.AccountName) && string.IsNullOrEmpty(input.Criteria))
                    {
                        directorySearcher.Filter = "(&(objectCategory=person)(objectClass=user))";
                    }
                    else if (!string.IsNullOrEmpty(input.AccountName))
                    {
                        // AccountName goes through EscapeLdapFilterValue and is placed between
                        // wildcards, so "jo" yields (&(objectClass=user)(sAMAccountName=*jo*)) and
                        // matches any account name containing "jo".
                        directorySearcher.Filter = "(&(objectClass=user)(sAMAccountName=*" + EscapeLdapFilterValue(input.AccountName) + "*))";
                    }
                    else
                    {
                        // Criteria is escaped once and reused in four substring assertions joined
                        // by OR, so "smi" matches a user whose mail, surname, given name or
                        // account name contains "smi".
                        var criteria = EscapeLdapFilterValue(input.Criteria);
                        directorySearcher.Filter = $"(&(objectClass=user)(|(mail=*{criteria}*)(sn=*{criteria}*)(givenName=*{criteria}*)(sAMAccountName=*{criteria}*)))";
                    }

                    // A null OnlyEnabled leaves account state unfiltered. 1.2.840.113556.1.4.803
                    // is the LDAP bitwise-AND matching rule, and bit 2 of userAccountControl is
                    // the account-disabled flag. True wraps the filter as "(&" + filter +
                    // "(!(...=2)))" to keep only enabled accounts, and false keeps only disabled
                    // ones.
                    if (input.OnlyEnabled != null)
                    {
                        directorySearcher.Filter = input.OnlyEnabled.Value ? "(&" + directorySearcher.Filter + "(!(userAccountControl:1.2.840.113556.1.4.803:=2)))" : "(&" + directorySearcher.Filter + "(userAccountControl:1.2.840.113556.1.4.803:=2))";
                    }

                    // FindAll returns a disposable SearchResultCollection, released by the using
                    // declaration once the loop ends.
                    using var result = directorySearcher.FindAll();
                    foreach (SearchResult item in result)
                    {
                        // Each hit is reopened by its path with the configured credentials instead
                        // of the searcher's binding, and ADUserDetail.Get maps the entry into the
                        // returned detail.
                        var adEntry = new DirectoryEntry(item.Path, Credentials.LDAPUser, Credentials.LDAPPassword);

                        var userDetail = ADUserDetail.Get(adEntry);
                        users.Add(userDetail);
                    }
                }
                catch (Exception ex) 
                {
                    // The catch covers filter building, the search and the per-entry mapping, so
                    // an error on one entry discards every user collected so far.
                    if (breakOnError)
                    {
                        throw;
                    }
                    else
                    {
                        // With breakOnError false, the message is logged as a warning and the
                        // exception is carried back in a failed result, so the workflow can go on.
                        Logger.LogWarning(context, "Failed, but not breaking workflow. " + ex.Message);
                        return OperationResult<List<ADUserDetail>>.FailedWithException(ex);
                    }
                }       


                return OperationResult<List<ADUserDetail>>.SuccessfulWithResults(users);
            }

            /// <summary>
            /// Get user's password expiration date
            /// </summary>
            /// <param name="input">Contains name of user to search for</param>
            /// <param name="breakOnError">If false, errors that occur will not terminate workflow. Instead,
            /// an error will be written to the log and the workflow will continue.</param>
            /// <returns>User's password expiration date as text</returns>
            [DisplayName("Get password expiration date")]
            [Description("Get user's password expiration date")]
            [HasSideEffects(false)]
            [Operation("9EC65BED-5551-40AD-9C40-2A43F3A92844")]
            [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
            [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
            [ODataAction]
            public OperationResult<string> GetPasswordExpirationDate(
                [InputParameter("EA2D0C10-8C87-4DAE-9D0D-AB11E06C2A5E", 0)]
                [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
                [ParameterDisplayName("Input")] GetPasswordExpirationDateInput input,
                [InputParameter("77C9D1E4-4EAE-4E1D-88B4-CC55F26CDD06", 2)]
                [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
                [ConfigurationMapping("ThrowOnError")]
                [ParameterDisplayName("Break workflow on error")] Boolean breakOnError = false)
            {

                // A username that is whitespace only counts as missing. The helper gets
                // breakOnError, and if it returns, a failed result with a fixed message is
                // returned without querying the directory.
                if (string.IsNullOrWhiteSpace(input.Username))
                {
                    MaybeThrowIfUsernameNotProvided(breakOnError);
                    return OperationResult<string>.FailedStringWithErrorMessage("No username provided");
                }
                // Stays empty unless a user is found; every other path returns before the final
                // success.
                var passwordExpirationDate = "";
                // The searcher is created before the try, so an error while constructing it is not
                // handled by the catch below.
                using var directorySearcher = new DirectorySearcher(SearchRoot);
                try
                {
                    // No wildcards here, so only an exact sAMAccountName match qualifies. FindOne
                    // gives the first match or null.
                    directorySearcher.Filter = "(&(objectClass=user)(sAMAccountName=" + EscapeLdapFilterValue(input.Username) + "))";
                    var result = directorySearcher.FindOne();
                    if(result != null)
                    {
                        // GetDirectoryEntry takes its binding from the searcher rather than from
                        // Credentials, unlike the other operations in this class.
                        var directoryEntry = result.GetDirectoryEntry();
                        // InvokeGet reads the ADSI PasswordExpirationDate property, and ToString
                        // turns it into text, so the format depends on the returned type and the
                        // current culture. A null value throws NullReferenceException, which the
                        // catch below handles.
                        passwordExpirationDate = directoryEntry.InvokeGet("PasswordExpirationDate").ToString();                       
                    }
                    else
                    {
                        // A missing user gets the helper call with breakOnError first, then a
                        // failed result that names the user.
                        MaybeThrowIfUserNotFound(breakOnError, input.Username);
                        return OperationResult<string>.FailedStringWithErrorMessage("User '" + input.Username + "' not found");
                    }
                }
                catch (Exception ex)
                {
                    if (breakOnError)
                    {
                        throw;
                    }
                    else
                    {
                        Logger.LogWarning(context, "Failed, but not breaking workflow. " + ex.Message);
                        return OperationResult<string>.FailedWithException(ex);
                    }
                }
                // Reached only when the user was found and the property was read without an
                // exception.
                return OperationResult<string>.SuccessfulWithResults(passwordExpirationDate);
            }

            /// <summary>
            /// Get Active Directory's user properties
            /// </summary>
            /// <param name="input">Contains name of user to search for</param>
            /// <param name="breakOnError">If false, errors that occur will not terminate workflow. Instead,
            /// an empty table will be mapped to the result, an error will be written to the log and
            /// the workflow will continue.</param>
            /// <returns>User object based on supplied 'SearchForUser' value.</returns>
            [DisplayName("Get user's properties")]
            [HasSideEffects(false)]
            [Operation("64ABFB24-287C-40D4-8A50-C3C1B5AEC85B")]
            [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
            [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
            public OperationResult<ADUserDetail> GetUserProperties(
                [InputParameter("55D80023-C1E2-4F2C-9F97-66C0C373CB9B", 1)]
                [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
                [ParameterDisplayName("Input")] GetUserPropertiesInput input,
                [InputParameter("22DB7D45-D701-4AA7-9D79-93D416587ABD", 2)]
                [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
                [ConfigurationMapping("ThrowOnError")]
                [ParameterDisplayName("Break workflow on error")] Boolean breakOnError = false)
            {
                // Unlike its sibling operations, this one throws GenericExecutionException itself
                // rather than calling MaybeThrowIfUsernameNotProvided.
                if (string.IsNullOrWhiteSpace(input.Username))
                {
                    if (breakOnError)
                    {
                        throw new GenericExecutionException("No username provided");
                    }
                    else
                    {
                        return OperationResult<ADUserDetail>.FailedWithErrorMessage("No username provided", null);
                    }
                }
                // Stays null until the mapping succeeds, and the check after the try relies on
                // that.
                ADUserDetail user = null;
                try
                {
                    using var directorySearcher = new DirectorySearcher(SearchRoot);

                    directorySearcher.Filter = "(&(objectClass=user)(sAMAccountName=" + EscapeLdapFilterValue(input.Username) + "))";
                    var result = directorySearcher.FindOne();
                    if(result != null)
                    {
                        // The entry is disposed when this block ends, so everything
                        // ADUserDetail.Get reads must be read inside this scope.
                        using var adEntry = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword);
                        user = ADUserDetail.Get(adEntry);                        
                    }
                    else
                    {
                        MaybeThrowIfUserNotFound(breakOnError, input.Username);
                        // UserNotFoundErrorMessage builds the message, so this path and the null
                        // check below report the same text.
                        return OperationResult<ADUserDetail>.FailedWithErrorMessage(UserNotFoundErrorMessage(input.Username), null);
                    }
                }
                catch (Exception ex)
                {
                    if (breakOnError)
                    {
                        throw;
                    }
                    else
                    {
                        Logger.LogWarning(context, "Failed, but not breaking workflow. " + ex.Message);
                        return OperationResult<ADUserDetail>.FailedWithException(ex);
                    }
                }
                // Covers ADUserDetail.Get returning null. The helper runs first, so with
                // breakOnError true the warning below may never be logged.
                if (user == null)
                {
                    MaybeThrowIfUserNotFound(breakOnError, input.Username);
                    Logger.LogWarning(context, "Failed, but not breaking workflow. " + UserNotFoundErrorMessage(input.Username));
                    return OperationResult<ADUserDetail>.FailedWithErrorMessage(UserNotFoundErrorMessage(input.Username), null);
                }
                
                // Reached only with a non-null user built from an exact account-name match.
                return OperationResult<ADUserDetail>.SuccessfulWithResults(user);
            }

            /// <summary>
            /// Get Active Directory's user property
            /// </summary>
            /// <param name="input">Contains name of user and property to search for</param>
            /// <param name="breakOnError">If false, errors that occur will not terminate workflow. Instead,
            /// an empty table will be mapped to the result, an error will be written to the log and
            /// the workflow will continue.</param>
            /// <returns>String with user's property value. Empty if user could not be found or property could not be found</returns>
            [DisplayName("Get user property")]
            [Description("Get User property. Returns empty string if operation fails (due to user not existing, property not existing or other issues)")]
            [HasSideEffects(false)]
            [Operation("594705C7-213A-43CB-AE8C-DD0059E5DDB1")]
            [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
            [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
            [ODataAction]
            public OperationResult<string> GetUserProperty(
                [InputParameter("50ED954B-DA24-47D6-8C6C-72571EAB981C", 0)]
                [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
                [ParameterDisplayName("Input")] GetUserPropertyInput input,
                [InputParameter("7E831801-4CA6-4704-B03B-21442643A83D", 2)]
                [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
                [ConfigurationMapping("ThrowOnError")]
                [ParameterDisplayName("Break workflow on error")] Boolean breakOnError = false)
            {
                // A blank username is turned back before any directory access, using the same
                // helper pattern as the password operation.
                if (string.IsNullOrWhiteSpace(input.Username))
                {
                    MaybeThrowIfUsernameNotProvided(breakOnError);
                    return OperationResult<string>.FailedWithErrorMessage("No username provided", null);
                }

                // No result variable is kept. Every path returns from inside the try or the catch,
                // so nothing follows the try block.
                try
                {
                    using var directorySearcher = new DirectorySearcher(SearchRoot);

                    directorySearcher.Filter = "(&(objectClass=user)(sAMAccountName=" + EscapeLdapFilterValue(input.Username) + "))";
                    var result = directorySearcher.FindOne();
                    if(result != null)
                    {
                        using var adEntry = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword);
                        // ADProperties.GetProperty reads the named attribute while the entry is
                        // still open, and the using declaration disposes the entry after the value
                        // is returned. PropertyName is passed through unchecked.
                        return OperationResult<string>.SuccessfulWithResults(ADProperties.GetProperty(adEntry, input.PropertyName));                            
                    }
                    else
                    {
                        MaybeThrowIfUserNotFound(breakOnError, input.Username);
                        // The not-found path mirrors GetUserProperties: the helper first, then a
                        // failed result with the shared message.
                        return OperationResult<string>.FailedWithErrorMessage(UserNotFoundErrorMessage(input.Username), null);
                    }                    
                }
                catch(Exception ex)
                {
                    if(breakOnError)
                    {
                        throw;
                    }
                    else
                    {
                        Logger.LogWarning(context, "Failed, but not breaking workflow. " + ex.Message);
                        // This uses the string-specific FailedStringWithException factory, whereas
                        // the other operations use FailedWithException.
                        return OperationResult<string>.FailedStringWithException(ex);
                    }
                }
            }

            /// <summary>
            /// Sets Active Directory User Property/value
            /// </summary>
            /// <param name="input">Contains name of user, name of property and value to be set</param>
            /// <param name="breakOnError">If false, errors that occur will not terminate workflow. Instead,
            /// an empty table will be mapped to the result, an error will be written to the log and
            /// the workflow will continue.</param>
            [DisplayName("Set user property")]
            [HasSideEffects(true)]
            [Operation("300FF4EE-9154-4F2B-92E7-4612E1A48149")]
            [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
            [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
            [ODataAction]
            public OperationResult SetUserProperty(
                [InputParameter("0D4BAC4F-E9BE-4412-B898-0D7CFAA11B28", 1)]
                [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
                [ParameterDisplayName("Input")] SetUserPropertyInput input,
                [InputParameter("81178963-FED5-41F4-81B9-525549A4E424", 2)]
                [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
                [ConfigurationMapping("ThrowOnError")]
                [ParameterDisplayName("Break workflow on error")] Boolean breakOnError = false)
            {
                // A blank username stops the operation before any write is attempted.
                if (string.IsNullOrWhiteSpace(input.Username))
                {
                    MaybeThrowIfUsernameNotProvided(breakOnError);
                    return OperationResult.FailedWithErrorMessage("No username provided");
                }
                try
                {
                    using var directorySearcher = new DirectorySearcher(SearchRoot);

                    // Exact account-name match, so the write goes only to the first user that
                    // FindOne returns for that name.
                    directorySearcher.Filter = "(&(objectClass=user)(sAMAccountName=" + EscapeLdapFilterValue(input.Username) + "))";
                    SearchResult result = directorySearcher.FindOne();
                    if(result != null)
                    {
                        using var adEntry = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword);
                        // Assigning Value on the property collection replaces all existing values
                        // of the attribute in the entry's local cache. Nothing reaches the
                        // directory until CommitChanges.
                        adEntry.Properties[input.PropertyName].Value = input.Value;
                        // CommitChanges sends the cached change to the server. A rejection, such
                        // as a missing permission or an unknown attribute name, surfaces as an
                        // exception handled by the catch below.
                        adEntry.CommitChanges();
                    }
                    else
                    {
                        MaybeThrowIfUserNotFound(breakOnError, input.Username);
                        // The not-found path returns before any write, so no attribute is changed.
                        return OperationResult.FailedWithErrorMessage(UserNotFoundErrorMessage(input.Username));
                    }
                }
                catch (Exception ex)
                {
                    if (breakOnError)
                    {
                        throw;
                    }
                    else
                    {
                        Logger.LogWarning(context, "Failed, but not breaking workflow. " + ex.Message);
                        // When not breaking, the write failure is logged and returned as a failed
                        // result. The directory keeps its old value because the commit did not
                        // succeed.
                        return OperationResult.FailedWithException(ex);
                    }
                }
                // Returned only after CommitChanges completes without an exception.
                return OperationResult.Success;                
            }

        }
    }
}
