/*
 * Builds the named set of environment values that workflows read: strings, booleans, records and
 * tables, all taken from an IEnvironmentInformationSupplier. Create registers each name with a
 * lambda, so nothing is read from the supplier while the set is being built. The private helpers
 * turn the supplier's data into trinket records or in-memory table rows. These cover custom
 * properties, role trees, public users, system users and OpenID tokens. The row helpers yield
 * cells in the same order as the column array passed next to them, so a column list and its row
 * helper must be changed together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client
{
    public class CommonTrinkets
    {
        public static ITrinketSpace Create(IEnvironmentInformationSupplier supplier)
        {
            var result = new LazyTrinketSpace();

            result.Add("userId", () => StringTrinket.Create(supplier.Login));
            result.Add("environment", () => CreateGlobalProperties(supplier));
            result.Add("user", () => CreateUserProperties(supplier));
            result.Add("clientType", () => StringTrinket.Create(supplier.ClientType.ToString()));
            // ToDictionary throws if two entries share a System name. The resulting keys are then
            // normalized into valid, unique field names.
            result.Add("systemUsers", () => new RecordTrinket(MakeValidUniqueKeys(supplier.SystemUsers.ToDictionary(kv => kv.System, kv => kv.User))));
            result.Add("clientSize", () => StringTrinket.Create(supplier.ClientSize.ToString()));
            // A null or empty DeviceId becomes an empty string, so the value is never null.
            result.Add("deviceId", () => !string.IsNullOrEmpty(supplier.DeviceId) ? StringTrinket.Create(supplier.DeviceId) : StringTrinket.Create(""));
            // The flag is the inverse of IsOnline, so an online supplier gives False.
            result.Add("isOffline", () => supplier.IsOnline ? BooleanTrinket.False : BooleanTrinket.True);
            // Maps fixed field names to encoding name strings that workflows can pass on.
            result.Add("encodings", () => new RecordTrinketBuilder().With("UTF8", "utf-8").With("UTF16", "utf-16").With("ASCII", "us-ascii").With("Windows1252", "Windows-1252").ToTrinket());
            result.Add("roles", () => CreateRoleTrees(supplier));
            result.Add("users", () => CreateUsers(supplier));
            // Seven column names, each with one value from ClientTypeToTrinketRow, in the same order.
            result.Add("clientTypes", () => new RecordTrinket(new[] { "Android", "iOS", "Web", "CE", "Portal", "Machine", "Designer" }, ClientTypeToTrinketRow()));
            // Three column names, matched by position to the three values that
            // ClientSizeToTrinketRow yields.
            result.Add("clientSizes", () => new RecordTrinket(new[] { "Small", "Large", "None" }, ClientSizeToTrinketRow()));
            // The space is built per workflow, so created once here each workflow reads the
            // tokens current when it first asks for them.
            result.Add("openIdLogin", () => CreateOpenIdLogin(supplier), LazyTrinketSpace.LazyTrinketType.CreateOnce);

            return result;
        }

        private static RecordTrinket CreateEmptyOpenIdLoginTrinket()
        {
            // Has the same three keys as OpenIdLoginToTrinket, so workflows see the same record
            // shape whether or not OpenID info exists.
            return new RecordTrinketBuilder().With("AccessToken", "").With("IdentityToken", "").With("RefreshToken", "").ToTrinket();
        }

        private static RecordTrinket CreateGlobalProperties(IEnvironmentInformationSupplier supplier)
        {
            // Only Global-scoped properties are included, and no override is passed, so their
            // default values are used. A null CustomProperties gives an empty record, while
            // duplicate names make ToDictionary throw.
            return new RecordTrinket((supplier.CustomProperties?.Where(p => p.Scope == SharedCustomPropertyScope.Global).ToDictionary(p => p.Name, p => CustomPropertyToTrinket(p, null))) ?? new Dictionary<string, Trinket>());
        }

        private static RecordTrinket CreateUserProperties(IEnvironmentInformationSupplier supplier)
        {
            // Every property is included regardless of scope. A user value found by exact,
            // case-sensitive name match (the first match from Find) overrides the default. If
            // there is no match or the value is null, the override is null and the default
            // applies.
            return new RecordTrinket(
                (supplier.CustomProperties?.ToDictionary(p => p.Name,
                                                         p => CustomPropertyToTrinket(p,
                                                                                      supplier.CustomUserProperties?.Find(u => u.Name.Equals(p.Name))?.Value))) ??
                new Dictionary<string, Trinket>());
        }

        private static TableTrinket CreateRoleTrees(IEnvironmentInformationSupplier supplier)
        {
            // One row is made for each role reached by flattening each tree's roles through
            // Children. A null RoleTrees gives an empty table that still has the five columns.
            var rows =
                supplier.RoleTrees?.SelectMany(t =>
                       t.Roles.Flatten(r => r.Children)
                        .Select(r => RoleToTrinketRow(supplier, t, r))) ??
                Enumerable.Empty<IEnumerable<Trinket>>();
            // The order must match the five values that RoleToTrinketRow yields.
            var columns = new[] { "roletree", "name", "path", "parentPath", "isMember" };
            return new TableTrinket(new MemoryTableTrinketDataProvider(columns, rows));
        }

        private static TableTrinket CreateUsers(IEnvironmentInformationSupplier supplier)
        {
            // The order must match the four values that UserToTrinketRow yields.
            var columns = new[] { "userId", "name", "email", "isActive" };
            return new TableTrinket(
                new MemoryTableTrinketDataProvider(
                    columns, supplier.PublicUserInformation.Select(UserToTrinketRow)));
        }

        private static RecordTrinket CreateOpenIdLogin(IEnvironmentInformationSupplier supplier)
        {
            // Present OpenID info is mapped to a token record; otherwise the empty token record is
            // built.
            return supplier.OpenIdAuthenticationInfo.Select(OpenIdLoginToTrinket).Otherwise(CreateEmptyOpenIdLoginTrinket);
        }

        private static Trinket CustomPropertyToTrinket(SharedCustomProperty property, string valueOverride)
        {
            switch (property.Type)
            {
                case SharedCustomPropertyType.Text:
                    // Precedence is user override, then the property's own value, then an empty
                    // string.
                    return StringTrinket.Create(valueOverride ?? property.Value ?? string.Empty);
                case SharedCustomPropertyType.Table:
                    IEnumerable<string> columns = property.ColumnArray();
                    // Rows come from GetRows applied to the override. Null cells become empty
                    // strings, and the Cast gives each row the IEnumerable<Trinket> type that the
                    // provider takes.
                    IEnumerable<IEnumerable<Trinket>> rows = property.GetRows(valueOverride).Select(r => r.Select(v => StringTrinket.Create(v ?? string.Empty)).Cast<Trinket>());
                    return new TableTrinket(new MemoryTableTrinketDataProvider(columns, rows));
                default:
                    // Only Text and Table are mapped, so any other type fails when the record is
                    // built.
                    throw new NotSupportedException(string.Format("Type not supported ({0}).", property.Type));
            }
        }

        private static IEnumerable<Trinket> RoleToTrinketRow(IEnvironmentInformationSupplier supplier, SharedRoleTree tree, SharedRole role)
        {
            yield return StringTrinket.Create(tree.Name);
            yield return StringTrinket.Create(role.DisplayName ?? "");
            yield return StringTrinket.Create(role.Path);
            // Drops the last path segment. For example, "a/b/c" splits to [a,b,c], is reversed to
            // [c,b,a], skips one to get [b,a], and reverses back to [a,b], giving "a/b". A single
            // segment "a" gives an empty string.
            yield return StringTrinket.Create(string.Join("/", role.Path.Split('/').Reverse().Skip(1).Reverse().ToList()));
            // Membership is an exact match of the role's full path against the user's role paths.
            yield return supplier.UserRoles.Contains(role.Path) ? BooleanTrinket.True : BooleanTrinket.False;
        }

        private static IEnumerable<Trinket> UserToTrinketRow(SharedPublicUserInformation userInformation)
        {
            yield return StringTrinket.Create(userInformation.UserId);
            // Null Name and Email both become empty strings, so the table holds no null cells.
            yield return userInformation.Name == null ? StringTrinket.Create("") : StringTrinket.Create(userInformation.Name);
            yield return userInformation.Email == null ? StringTrinket.Create("") : StringTrinket.Create(userInformation.Email);
            yield return userInformation.Active ? BooleanTrinket.True : BooleanTrinket.False;
        }

        private static IEnumerable<Trinket> ClientTypeToTrinketRow()
        {
            // The order must match the seven column names in Create.
            yield return StringTrinket.Create(SharedClientType.Android.ToString());
            yield return StringTrinket.Create(SharedClientType.Ios.ToString());
            yield return StringTrinket.Create(SharedClientType.Web.ToString());
            yield return StringTrinket.Create(SharedClientType.CE.ToString());
            yield return StringTrinket.Create(SharedClientType.Portal.ToString());
            yield return StringTrinket.Create(SharedClientType.Machine.ToString());
            yield return StringTrinket.Create(SharedClientType.Designer.ToString());
        }

        private static IEnumerable<Trinket> ClientSizeToTrinketRow()
        {
            // The order must match the three column names in Create.
            yield return StringTrinket.Create(SharedClientSize.Small.ToString());
            yield return StringTrinket.Create(SharedClientSize.Large.ToString());
            yield return StringTrinket.Create(SharedClientSize.None.ToString());
        }

        private static Dictionary<string, Trinket> MakeValidUniqueKeys(Dictionary<string, string> dict)
        {
            // Keys are sorted with the invariant culture first, so which entry MakeUnique renames
            // on a collision does not depend on dictionary order. Each key is normalized by
            // WorkflowVariable.NormalizeName. When two keys normalize to the same name, MakeUnique
            // supplies a new name for one of them. Values are looked up by the original key, and a
            // null value becomes an empty string.
            return dict.Select(x => x.Key).OrderBy(x => x, StringComparer.InvariantCulture).Select(x => new { Original = x, Normalized = WorkflowVariable.NormalizeName(x) }).MakeUnique(x => x.Normalized, (prev, newName) => new {Original = prev.Original, Normalized = newName}).ToDictionary(x => x.Normalized, x => (Trinket)StringTrinket.Create(dict[x.Original] ?? string.Empty));
        }

        private static RecordTrinket OpenIdLoginToTrinket(SharedOpenIdAuthenticationInfo openIdAuthenticationInfo)
        {
            // RefreshToken is always set to an empty string here; null access or identity tokens
            // also become empty.
            return new RecordTrinketBuilder().With("AccessToken", openIdAuthenticationInfo.AccessToken ?? string.Empty).With("IdentityToken", openIdAuthenticationInfo.IdentityToken ?? string.Empty).With("RefreshToken", string.Empty).ToTrinket();
        }
    }
}
