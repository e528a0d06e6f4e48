/*
 * Creates, updates, enables, disables and checks Active Directory user accounts for workflow
 * operations. An older nested container holds the internal create-or-update routine, and a newer
 * one holds the public operations. Each public operation first checks its required input, then
 * works on the directory through DirectorySearcher/DirectoryEntry or PrincipalContext, using the
 * connector's stored LDAP credentials and search roots. Errors follow one pattern set by
 * breakOnError: when true, the exception is thrown or rethrown; when false, a warning is logged
 * and a failed result is returned. CreateUserAccount copies its input into a user detail model and
 * hands it to SetPropertiesForUserAccount, turning a non-empty returned message into an exception.
 * Activation and credential checks try the configured domain name first and, on any exception,
 * retry once with ".local" removed.
 */
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Security.Principal;
using Elberix.Connector.AD.Areas.Operations.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Exceptions;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Logging;

// ReSharper disable ParameterHidesMember
// ReSharper disable InconsistentNaming
// ReSharper disable InvertIf
// ReSharper disable MemberCanBeMadeStatic.Global
// ReSharper disable MemberCanBeMadeStatic.Local

namespace Elberix.Connector.AD.Areas.Operations;

public partial class ActiveDirectoryOperations
{
    [DisplayName("Users (obsolete)")]
    [Description("Methods for managing Users")]
    [Container("EA4A84E0-02AD-4DD9-B49C-776A23C49863", 10)]
    public partial class Users : ActiveDirectoryOperations
    {
        /// <summary>
        /// Sets the properties for the active directory user account, creates the account if it doesn't exist.
        /// </summary>
        internal string SetPropertiesForUserAccount(string userName, ADUserDetail props, bool breakOnError)
        {
            try
            {
                // The filter ANDs two conditions, so only objects of class user whose
                // sAMAccountName equals the name match. The name goes through
                // EscapeLdapFilterValue before it is placed in the filter text.
                var search = new DirectorySearcher(SearchRoot, $"(&(objectClass=user)(sAMAccountName={EscapeLdapFilterValue(userName)}))");

                // FindOne returns the first match or null, and null sends control to the create
                // branch below.
                var result = search.FindOne();

                if (!string.IsNullOrEmpty(props.ManagerName))
                {
                    // The manager name in props is overwritten in place with the distinguished
                    // name from GetUserProperties, so the value saved is that DN. The caller's
                    // model sees the change too.
                    props.ManagerName = GetUserProperties(props.ManagerName, true).DistinguishedName;
                }

                if (result != null)
                {
                    // The entry is rebound to the found path with the configured LDAP credentials
                    // instead of reusing the search result.
                    using var de = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword);

                    // An existing account is updated in place with every property in props.
                    // Nothing is created in this branch.
                    ADUserDetail.Save(de, props);

                    // The move runs only after Save, so attributes are written at the current
                    // location first. An empty container leaves the object where it is.
                    if (!string.IsNullOrEmpty(props.Container))
                    {
                        using var ou = GetDirectoryEntryByName(props.Container);

                        // For an existing account, a container name that resolves to nothing is
                        // skipped quietly, unlike the create branch, which returns an error
                        // message.
                        if (ou != null)
                        {
                            de.MoveTo(ou);
                        }
                    }
                }
                else
                {
                    // For a new account an unknown or empty container yields no parent, and the
                    // method then creates nothing and returns an error message.
                    using var parentEntry = GetDirectoryEntryByName(props.Container);

                    if (parentEntry != null)
                    {
                        // The relative name comes from DisplayName when it is set, otherwise from
                        // the login name. For example, an empty DisplayName and userName "jdoe"
                        // give "CN=jdoe".
                        string cn = !string.IsNullOrEmpty(props.DisplayName)
                            ? props.DisplayName
                            : userName;

                        using var de = parentEntry.Children.Add("CN=" + cn, "user");

                        // The commit creates the object with its account name, so Save then writes
                        // the remaining properties to an entry that already exists, as in the
                        // update branch.
                        de.Properties["sAMAccountName"].Add(userName);
                        de.CommitChanges();

                        ADUserDetail.Save(de, props);
                    }
                    else
                    {
                        // This failure is returned as a message, not thrown, so callers must check
                        // the string.
                        return "Container (" + props.Container + ") not found";
                    }
                }
            }
            catch
            {
                // The catch only rethrows, so every error reaches the caller unchanged. Callers
                // treat a non-empty return value as a failure message.
                throw;
            }

            // An empty string marks success for both the update and the create path.
            return string.Empty;
        }
    }
}

public partial class ActiveDirectoryOperations
{
    [DisplayName("Users")]
    [Description("Operations for managing Users")]
    [Container("E711CA33-B267-4B29-B160-9699227F649C", 0)]
    [ODataContainer("UserMethods")]
    public partial class UsersV2 : ActiveDirectoryOperations
    {
        /// <summary>
        /// One formatter keeps the thrown, logged and returned not-found texts identical.
        /// </summary>
        private static string UserNotFoundErrorMessage(string username) => $"User '{username}' not found";

        /// <summary>
        /// This throws only when breakOnError is set. Otherwise the caller goes on to return a
        /// failed result itself.
        /// </summary>
        private static void MaybeThrowIfUsernameNotProvided(bool breakOnError)
        {
            if (breakOnError)
            {
                throw new GenericExecutionException("No username provided");
            }
        }

        private static void MaybeThrowIfUserNotFound(bool breakOnError, string username)
        {
            if (breakOnError)
            {
                throw new GenericExecutionException(UserNotFoundErrorMessage(username));
            }
        }

        public UsersV2(ExecutionContext<ADConnectorConfiguration> context) : base(context)
        {
        }

        [DisplayName("Activate or deactivate user account")]
        [Description("Activates or deactivates an Active Directory User Account")]
        [HasSideEffects(true)]
        [Operation("AE84FF35-79CA-4C65-A503-DD3EC35E07C5")]
        [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
        [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
        [ODataAction]
        public OperationResult ActivateUserAccount(
            [InputParameter("B57CBD74-4C24-4FB3-805D-7881F181749F", 1)]
            [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
            [ParameterDisplayName("Input")]
            ActivateUserAccountInput input,
            [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
            [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
            [InputParameter("841804C7-8C2C-4C24-84C3-B1EE63F5D1B9", 2)]
            [ParameterDisplayName("Break workflow on error")]
            bool breakOnError = false
        )
        {
            // Null, empty or whitespace-only usernames are rejected before any directory
            // connection is opened.
            if (string.IsNullOrWhiteSpace(input.Username))
            {
                MaybeThrowIfUsernameNotProvided(breakOnError);

                return OperationResult.FailedWithErrorMessage("No username provided");
            }

            try
            {
                // The first attempt uses the configured domain name unchanged. The variable holds
                // the domain, not a user.
                var userName = Credentials.DomainName;

                using PrincipalContext principalContext = new(ContextType.Domain, userName,
                    Credentials.LDAPUser, Credentials.LDAPPassword);

                // FindByIdentity without an identity type matches the input against any identity
                // form the library recognizes. It returns null when nothing matches.
                UserPrincipal userPrincipal = UserPrincipal.FindByIdentity(principalContext, input.Username);

                // An unknown user is reported as in the retry below. With breakOnError the throw
                // lands in the catch, so the retry looks the user up once more.
                if (userPrincipal != null)
                {
                    // Setting Enabled only changes the in-memory principal. Save writes it to the
                    // directory.
                    userPrincipal.Enabled = input.Enable;
                    userPrincipal.Save();
                }
                else
                {
                    MaybeThrowIfUserNotFound(breakOnError, input.Username);

                    // Without breakOnError, the not-found case is logged and returned here without
                    // trying the second domain form.
                    Logger.LogWarning(context, "Failed, but not breaking workflow. " + UserNotFoundErrorMessage(input.Username));
                    return OperationResult.FailedWithErrorMessage(UserNotFoundErrorMessage(input.Username));
                }
            }
            catch
            {
                try
                {
                    // This retry runs after any exception in the first attempt. Replace removes
                    // every ".local" occurrence, so "corp.local" becomes "corp", and
                    // "a.local.b.local" becomes "a.b".
                    var userName = Credentials.DomainName.Replace(".local", "");

                    using PrincipalContext principalContext = new(ContextType.Domain, userName,
                        Credentials.LDAPUser, Credentials.LDAPPassword);

                    UserPrincipal userPrincipal = UserPrincipal.FindByIdentity(principalContext, input.Username);
                    if (userPrincipal != null)
                    {
                        userPrincipal.Enabled = input.Enable;
                        userPrincipal.Save();
                    }
                    else
                    {
                        // When breakOnError is true this throws, and the inner catch below
                        // rethrows it.
                        MaybeThrowIfUserNotFound(breakOnError, input.Username);

                        Logger.LogWarning(context, "Failed, but not breaking workflow. " + UserNotFoundErrorMessage(input.Username));
                        return OperationResult.FailedWithErrorMessage(UserNotFoundErrorMessage(input.Username));
                    }
                }
                catch (Exception exception)
                {
                    // Any exception in the retry arrives here, including the not-found exception
                    // thrown just above, so with breakOnError it propagates to the workflow.
                    if (breakOnError)
                    {
                        throw;
                    }

                    // Without breakOnError, only the retry's exception is reported. The first
                    // attempt's exception is not logged.
                    Logger.LogWarning(context, "Failed, but not breaking workflow. " + exception.Message);
                    return OperationResult.FailedWithException(exception);
                }
            }

            // Success is reached only when one of the two attempts found the user and saved the
            // new state.
            return OperationResult.Success;
        }

        [DisplayName("Change user password")]
        [Description("Change password for Active Directory User")]
        [HasSideEffects(true)]
        [Operation("FA1C7D6C-165E-4B2F-BC11-1BB403EE8EC2")]
        [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
        [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
        [ODataAction]
        public OperationResult ChangeUserPassword(
            [InputParameter("4C2E0C22-131D-4DC7-8552-8083B842D0DC", 1)]
            [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
            [ParameterDisplayName("Input")]
            ChangeUserPasswordInput input,
            [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
            [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
            [InputParameter("44CF4F86-543F-406E-9D83-C276948A7A09", 2)]
            [ParameterDisplayName("Break workflow on error")]
            bool breakOnError = false
        )
        {
            // The username is required because it is the only key used to locate the account.
            if (string.IsNullOrWhiteSpace(input.Username))
            {
                MaybeThrowIfUsernameNotProvided(breakOnError);

                return OperationResult.FailedWithErrorMessage("No username provided");
            }

            try
            {
                using DirectorySearcher searcher = new(SearchRootSSL)
                {
                    Filter = $"(&(objectClass=user)(sAMAccountName={EscapeLdapFilterValue(input.Username)}))"
                };

                SearchResult searchResult = searcher.FindOne();

                if (searchResult != null)
                {
                    using var user =
                        searchResult.GetDirectoryEntry();

                    // The entry's authentication type is set to SSL before the password call is
                    // invoked on it.
                    user.AuthenticationType =
                        AuthenticationTypes.SecureSocketsLayer;
                    // Invoke calls the directory's ChangePassword method with the old and new
                    // passwords in that order. A null password is sent as an empty string, so the
                    // argument array never holds null.
                    user.Invoke("ChangePassword", new[]
                    {
                        input.OldPassword ?? "", input.NewPassword ?? ""
                    });
                    // CommitChanges runs after the password call. An exception from either step
                    // goes to the catch below.
                    user.CommitChanges();
                }
                else
                {
                    // With breakOnError this throws inside the try, and the catch below rethrows
                    // it unchanged.
                    MaybeThrowIfUserNotFound(breakOnError, input.Username);

                    // Without breakOnError, the not-found case returns a failed result here and
                    // logs no warning.
                    return OperationResult.FailedWithErrorMessage(UserNotFoundErrorMessage(input.Username));
                }
            }
            catch (Exception exception)
            {
                if (breakOnError)
                {
                    throw;
                }

                Logger.LogWarning(context, "Failed, but not breaking workflow. " + exception.Message);
                return OperationResult.FailedWithException(exception);
            }

            return OperationResult.Success;
        }

        [DisplayName("Check if user exists by common name")]
        [Description("Checks if user exists")]
        [HasSideEffects(false)]
        [Operation("7063476D-F3C7-4AFE-AFAB-D1CD82983D11")]
        [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
        [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
        [ODataAction]
        public OperationResultPrimitive<bool> CheckIfUserExistsByCommonName(
            [InputParameter("6D9D0BE8-457C-40A9-888F-812848A51884", 1)]
            [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
            [ParameterDisplayName("Input")]
            CheckIfUserExistsByCommonNameInput input,
            [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
            [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
            [InputParameter("C8EBFBEA-F361-4DBF-8C1A-1EDCA26D8CBA", 2)]
            [ParameterDisplayName("Break workflow on error")]
            bool breakOnError = false
        )
        {
            // A missing CommonName is turned into one exception object, which is either thrown or
            // wrapped in the failed result. Other operations return a plain message instead.
            if (string.IsNullOrWhiteSpace(input.CommonName))
            {
                GenericExecutionException exception = new("CommonName not provided");

                if (breakOnError)
                {
                    throw exception;
                }

                return OperationResultPrimitive<bool>.FailedWithException(exception);
            }

            bool value;
            try
            {
                using DirectorySearcher searcher = new(SearchRoot)
                {
                    Filter = $"(&(cn={EscapeLdapFilterValue(input.CommonName)}))",
                    SearchScope = System.DirectoryServices.SearchScope.Subtree
                };
                // Only cn is requested because the result depends on whether a match exists, not
                // on its data.
                searcher.PropertiesToLoad.Add("cn");
                // The value is true when at least one object matches, and false when FindOne
                // returns null.
                value = searcher.FindOne() != null;
            }
            catch (Exception exception)
            {
                if (breakOnError)
                {
                    throw;
                }

                Logger.LogWarning(context, "Failed, but not breaking workflow. " + exception.Message);
                return OperationResultPrimitive<bool>.FailedWithException(exception);
            }

            return OperationResultPrimitive<bool>.SuccessfulWithResults(value);
        }

        [DisplayName("Check user credentials")]
        [Description("Checks the user credentials and if the username and password are not valid throws exception")]
        [HasSideEffects(false)]
        [Operation("27B93D0B-433E-4D35-ABE9-7A8510882C96")]
        [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
        [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
        [ODataAction]
        public OperationResultPrimitive<bool> CheckUserCredentials(
            [InputParameter("0D8A0B58-FC46-4EB9-9CED-F5DF693724D0", 1)]
            [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
            [ParameterDisplayName("Input")]
            CheckUserCredentialsInput input,
            [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
            [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
            [InputParameter("2B68C8E7-0C67-44F8-B612-9AC71342FEF7", 2)]
            [ParameterDisplayName("Break workflow on error")]
            bool breakOnError = false
        )
        {
            if (string.IsNullOrWhiteSpace(input.Username))
            {
                MaybeThrowIfUsernameNotProvided(breakOnError);

                return OperationResultPrimitive<bool>.FailedWithErrorMessage("No username provided");
            }

            // This stays false when neither attempt reaches ValidateCredentials, for example when
            // ConnectedServer is empty.
            var userValidationResult = false;

            try
            {
                var userName = Credentials.DomainName;

                using PrincipalContext principalContext = new(ContextType.Domain, userName,
                    Credentials.LDAPUser, Credentials.LDAPPassword);

                // Validation is attempted only when the context reports a connected server.
                // Otherwise the result remains false without an error.
                if (!string.IsNullOrEmpty(principalContext.ConnectedServer))
                {
                    // ValidateCredentials returns a bool, so a wrong password yields a successful
                    // result whose value is false rather than an exception.
                    userValidationResult = principalContext.ValidateCredentials(input.Username, input.Password);
                }
            }
            catch
            {
                try
                {
                    // The fallback strips ".local" from the domain, as in ActivateUserAccount, and
                    // repeats the same check.
                    string userName = Credentials.DomainName.Replace(".local", "");

                    using PrincipalContext principalContext = new(ContextType.Domain, userName,
                        Credentials.LDAPUser, Credentials.LDAPPassword);
                    if (!string.IsNullOrEmpty(principalContext.ConnectedServer))
                    {
                        userValidationResult = principalContext.ValidateCredentials(input.Username, input.Password);
                    }
                }
                catch (Exception exception)
                {
                    // Only an exception from the retry reaches this point. The first attempt's
                    // exception is discarded.
                    if (breakOnError)
                    {
                        throw;
                    }

                    Logger.LogWarning(context, "Failed, but not breaking workflow. " + exception.Message);
                    return OperationResultPrimitive<bool>.FailedWithException(exception);
                }
            }

            // The returned value is the outcome of whichever attempt completed, or false if
            // neither validated.
            return OperationResultPrimitive<bool>.SuccessfulWithResults(userValidationResult);
        }

        [DisplayName("Create user account")]
        [Description("Create an Active Directory User. Returns empty string if succesful.")]
        [HasSideEffects(true)]
        [Operation("1DEA2BA0-851F-45C4-8675-606B50123731")]
        [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
        [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
        [ODataAction]
        public OperationResult CreateUserAccount(
            [InputParameter("4B5DA158-E9F8-4BA3-9CB6-338DB0F14A4F", 0)]
            [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
            [ParameterDisplayName("Input")]
            CreateUserAccountInput input,
            [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
            [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
            [InputParameter("6400157D-A4FA-4660-A249-1BA18599295A", 0)]
            [ParameterDisplayName("Break workflow on error")]
            bool breakOnError = false
        )
        {
            // The V2 model is filled field by field from the input and then passed to the shared
            // create-or-update routine.
            ModelV2.ADUserDetail aDUser = new ModelV2.ADUserDetail();

            try
            {
                aDUser.LoginName = input.LoginName;
                aDUser.FirstName = input.FirstName;
                aDUser.MiddleName = input.MiddleName;
                aDUser.LastName = input.LastName;
                aDUser.DisplayName = input.DisplayName;
                aDUser.Title = input.Title;
                aDUser.StreetAddress = input.StreetAddress;
                aDUser.City = input.City;
                aDUser.State = input.State;
                aDUser.PostalCode = input.PostalCode;
                aDUser.Country = input.Country;
                aDUser.CountryCode = input.CountryCode;
                // Both country fields receive input.CountryCode.
                aDUser.CountryNotation = input.CountryCode;
                aDUser.HomePhone = input.HomePhone;
                // Several fields are renamed on the way: IpPhone goes to Extension, MobilePhone to
                // Mobile, OfficeName to PhysicalDeliveryOfficeName, AccountExpirationDate to
                // AccountExpiry and UserLogonName to UserPrincipalName.
                aDUser.Extension = input.IpPhone;
                aDUser.Mobile = input.MobilePhone;
                aDUser.TelephoneNumber = input.TelephoneNumber;
                aDUser.Fax = input.Fax;
                aDUser.EmailAddress = input.EmailAddress;
                aDUser.ManagerName = input.ManagerName;
                aDUser.Company = input.Company;
                aDUser.Department = input.Department;
                aDUser.PhysicalDeliveryOfficeName = input.OfficeName;
                aDUser.Description = input.Description;
                aDUser.Notes = input.Notes;
                aDUser.Enabled = input.Enabled;
                aDUser.EmployeeID = input.EmployeeID;
                aDUser.EmployeeNumber = input.EmployeeNumber;
                aDUser.Container = input.Container;
                aDUser.Organization = input.Organization;
                aDUser.OrganizationalUnit = input.OrganizationalUnit;
                aDUser.AccountExpiry = input.AccountExpirationDate;
                aDUser.ProfilePath = input.ProfilePath;
                aDUser.ScriptPath = input.ScriptPath;
                aDUser.UserPrincipalName = input.UserLogonName;
                aDUser.HomeDrive = input.HomeDrive;
                aDUser.HomeDirectory = input.HomeDirectory;
                aDUser.TerminalServicesHomeDrive = input.TerminalServicesHomeDrive;
                aDUser.TerminalServicesHomeDirectory = input.TerminalServicesHomeDirectory;
                aDUser.TerminalServicesProfilePath = input.TerminalServicesProfilePath;
                aDUser.TerminalServicesInitialProgram = input.TerminalServicesInitialProgram;
                aDUser.TerminalServicesWorkDirectory = input.TerminalServicesWorkDirectory;
                aDUser.ReconnectionAction = input.ReconnectionAction;
                aDUser.EnableRemoteControl = input.EnableRemoteControl;
                aDUser.AllowLogon = input.AllowLogon;
                aDUser.BrokenConnectionAction = input.BrokenConnectionAction;
                aDUser.ConnectClientDrivesAtLogon = input.ConnectClientDrivesAtLogon;
                aDUser.ConnectClientPrintersAtLogon = input.ConnectClientPrintersAtLogon;
                aDUser.DefaultToMainPrinter = input.DefaultToMainPrinter;
                aDUser.MaxConnectionTime = input.MaxConnectionTime;
                aDUser.MaxDisconnectionTime = input.MaxDisconnectionTime;
                aDUser.MaxIdleTime = input.MaxIdleTime;
                aDUser.CommonName = input.CommonName;

                // LoginName is both the sAMAccountName search key and the fallback CN. If an
                // account with that name already exists, it is updated rather than created.
                string createUserMessage = SetPropertiesForUserAccount(aDUser.LoginName, aDUser, breakOnError);

                if (!string.IsNullOrWhiteSpace(createUserMessage))
                {
                    // A returned message becomes an exception so that it takes the same catch path
                    // as directory errors. For example, "Container (X) not found" with
                    // breakOnError false ends as a failed result carrying that text.
                    throw new Exception(createUserMessage);
                }
            }
            catch (Exception exception)
            {
                if (breakOnError)
                {
                    throw;
                }

                // The message may be extended with a hint before it is logged and returned.
                var message = exception.Message;

                // EXPERIMENTAL hint about www.contoso.local vs LDAP://www.contoso.local
                // This is not perfect, since it could fail if the user writes LDAP:// in lower case, or leaves out // etc.
                // But it still seems to be worth a try.
                if (message.Contains("0x80005000") && !string.IsNullOrWhiteSpace(context.Configuration.LDAPPath) &&
                    !context.Configuration.LDAPPath.StartsWith("LDAP"))
                {
                    message +=
                        $" -- try changing LDAPPath from '{context.Configuration.LDAPPath}' to '{context.Configuration.LDAPPath.Replace("ldap://", "LDAP://")}'";
                }

                Logger.LogWarning(context, "Failed, but not breaking workflow. " + message);
                return OperationResult.FailedWithErrorMessage(message);
            }

            // Success means SetPropertiesForUserAccount returned an empty string and threw
            // nothing.
            return OperationResult.Success;
        }
    }
}
