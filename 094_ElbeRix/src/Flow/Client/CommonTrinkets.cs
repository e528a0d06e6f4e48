/*
 * Builds the set of named values a flow runtime can read about its environment: the login, global
 * and user-scoped custom properties, client type and size, device, online state, text encodings,
 * role memberships, public user data and OpenID tokens. Create pulls everything from one
 * IEnvironmentInformationSupplier and fills a single TrinketDictionary. Lists become table
 * trinkets and keyed maps become record trinkets. The row helpers yield values in a fixed column
 * order that must match the name arrays passed alongside them in Create. Keys taken from outside
 * data go through MakeValidUniqueKeys so that they hold only word characters and do not collide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Trinket = ElbeRix.Flow.Engine.Runtime.Data.Trinket;
using StringTrinket = ElbeRix.Flow.Engine.Runtime.Data.StringTrinket;
using NumberTrinket = ElbeRix.Flow.Engine.Runtime.Data.NumberTrinket;
using BooleanTrinket = ElbeRix.Flow.Engine.Runtime.Data.BooleanTrinket;
using RecordTrinket = ElbeRix.Flow.Engine.Runtime.Data.RecordTrinket;
using TableTrinket = ElbeRix.Flow.Engine.Runtime.Data.TableTrinket;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Communication.DC.Administration;
namespace ElbeRix.Flow.Client
{
    public class CommonTrinkets
    {
        public static ITrinketSpace Create(IEnvironmentInformationSupplier supplier)
        {

            var dictionary = new TrinketDictionary();
            // Global properties keep their stored value. ToDictionary throws if two properties of
            // the same scope share a name.
            var globalCustomProperties = supplier.CustomProperties == null ? new Dictionary<string, Trinket>() :
                supplier.CustomProperties.Where(p => p.Scope == SharedCustomPropertyScope.Global).ToDictionary(p => p.Name, p => CustomPropertyToTrinket(p, null));

            // A user-scoped property takes the value of the CustomUserProperties entry with
            // exactly the same name, compared case-sensitively, when one exists. Otherwise it
            // falls back to the property's own value.
            var userCustomProperties = supplier.CustomProperties == null ? new Dictionary<string, Trinket>() :
                supplier.CustomProperties.Where(p => p.Scope == SharedCustomPropertyScope.User).ToDictionary(p => p.Name, p =>
                {
                    string valueOverride = null;
                    if (supplier.CustomUserProperties != null)
                    {
                        var property = supplier.CustomUserProperties.Find(u => u.Name.Equals(p.Name));
                        if (property != null)
                            valueOverride = property.Value;
                    }
                    return CustomPropertyToTrinket(p,valueOverride);
                });
            
            dictionary.Add("userId", new StringTrinket(supplier.Login));
            dictionary.Add("environment", new RecordTrinket(globalCustomProperties));
            dictionary.Add("user", new RecordTrinket(userCustomProperties));
            dictionary.Add("clientType", new StringTrinket(supplier.ClientType.ToString()));
            // System names are cleaned into valid keys, and a null user name becomes an empty
            // string inside MakeValidUniqueKeys.
            dictionary.Add("systemUsers", new RecordTrinket(MakeValidUniqueKeys(supplier.SystemUsers.ToDictionary(kv => kv.System, kv => kv.User))));
            dictionary.Add("clientSize", new StringTrinket(supplier.ClientSize.ToString()));
            dictionary.Add("deviceId", string.IsNullOrEmpty(supplier.DeviceId) ? new StringTrinket("") : new StringTrinket (supplier.DeviceId));
            // The supplier reports online state, but the key is isOffline, so the flag is
            // inverted.
            dictionary.Add("isOffline", supplier.IsOnline ? BooleanTrinket.False : BooleanTrinket.True);
            dictionary.Add("encodings", new RecordTrinketBuilder()
                .With("UTF8", "utf-8")
                .With("UTF16", "utf-16")
                .With("ASCII", "us-ascii")
                .With("Windows1252", "Windows-1252")
                .ToTrinket());

            // Every role produced by flattening a tree's roles along Children becomes one row,
            // tagged with its tree. A null RoleTrees yields an empty table rather than failing.
            var roleData = supplier.RoleTrees == null
                ? Enumerable.Empty<IEnumerable<Trinket>>()
                : supplier.RoleTrees.SelectMany(t => t.Roles.Flatten(r => r.Children).Select(r => RoleToTrinketRow(supplier, t, r)));

            // Column names are positional and must stay in the same order as the values yielded by
            // RoleToTrinketRow.
            var roles = new MemoryTableTrinketDataProvider(new[] { "roletree", "name", "path", "parentPath", "isMember" },
                roleData);

            dictionary.Add("roles", new TableTrinket(roles));
            // Columns pair by position with the four values from UserToTrinketRow.
            var userInformation = new MemoryTableTrinketDataProvider(new[] { "userId", "name", "email", "isActive" },
                supplier.PublicUserInformation.Select(p => UserToTrinketRow(p)));
            
            dictionary.Add("users", new TableTrinket(userInformation));

            // Field names pair by position with ClientTypeToTrinketRow, so each key maps to the
            // same-named enum value's text.
            dictionary.Add("clientTypes", new RecordTrinket(
                new[]
                {
                    "Android",
                    "iOS",
                    "Web",
                    "CE",
                    "Portal",
                    "Machine",
                    "Designer"
                }, 
                ClientTypeToTrinketRow()));
            dictionary.Add("clientSizes", new RecordTrinket(
                new[]
                {
                    "Small",
                    "Large",
                    "None"
                }, 
                ClientSizeToTrinketRow()));

            // Keyed by configuration name, so two infos with the same name make ToDictionary throw
            // before the keys are cleaned.
            var openIdLoginTrinkets = supplier.OpenIdAuthenticationInfos.ToDictionary(
                info => info.ConfigurationName,
                info => new RecordTrinket(
                    new[]
                    {
                        "AccessToken",
                        "IdentityToken",
                        "RefreshToken"
                    }, 
                    OpenIdLoginToTrinketRow(info)));

            var loginRecord = new RecordTrinket(MakeValidUniqueKeys(openIdLoginTrinkets));
            
            dictionary.Add("openIdLogins", loginRecord);
            return dictionary;
        }


        /// <summary>
        /// Converts one shared property into a trinket, applying the optional override value.
        /// </summary>
        private static Trinket CustomPropertyToTrinket(SharedCustomProperty property, string valueOverride)
        {
            switch (property.Type)
            {
                case SharedCustomPropertyType.Text:
                    // The precedence is the override first, then the stored value, then an empty
                    // string.
                    return new StringTrinket(valueOverride??property.Value ?? string.Empty);

                case SharedCustomPropertyType.Table:
                    // Rows come from GetRows with the override passed through, and null cells
                    // become empty strings so that every cell is a StringTrinket.
                    var u = new MemoryTableTrinketDataProvider(property.ColumnArray(), property.GetRows(valueOverride).Select(r => r.Select(v => (Trinket)new StringTrinket(v ?? string.Empty))));
                    return new TableTrinket(u);

                default:
                    // Any property type other than Text or Table fails the whole Create call.
                    throw new NotSupportedException(string.Format("Type not supported ({0}).", property.Type));
            }
        }

        private static IEnumerable<Trinket> RoleToTrinketRow(IEnvironmentInformationSupplier supplier, SharedRoleTree tree, SharedRole role)
        {
            yield return new StringTrinket(tree.Name);
            yield return new StringTrinket(role.DisplayName);
            yield return new StringTrinket(role.Path);
            // Computes the parent path by dropping the last segment: "a/b/c" splits into a, b, c,
            // loses c, and joins back to "a/b". A path with no slash leaves an empty list to join.
            yield return new StringTrinket(StringAssistant.Join("/", role.Path.Split('/').Reverse().Skip(1).Reverse().ToList()));
            // Membership is an exact path match against the user's role paths.
            yield return supplier.UserRoles.Contains(role.Path) ? BooleanTrinket.True : BooleanTrinket.False;
        }

        private static IEnumerable<Trinket> UserToTrinketRow(SharedPublicUserInformation userInformation)
        {
            yield return new StringTrinket(userInformation.UserId);
            // Null names and emails become empty strings so that the columns never hold null.
            yield return userInformation.Name == null ? new StringTrinket("") : new StringTrinket(userInformation.Name);
            yield return userInformation.Email == null ? new StringTrinket("") : new StringTrinket(userInformation.Email);
            yield return userInformation.Active ? BooleanTrinket.True : BooleanTrinket.False;
        }

        /// <summary>
        /// The yield order must match the clientTypes name array in Create.
        /// </summary>
        private static IEnumerable<Trinket> ClientTypeToTrinketRow()
        {
            yield return new StringTrinket(SharedClientType.Android.ToString());
            yield return new StringTrinket(SharedClientType.iOS.ToString()); 
            yield return new StringTrinket(SharedClientType.Web.ToString());
            yield return new StringTrinket(SharedClientType.CE.ToString());
            yield return new StringTrinket(SharedClientType.Portal.ToString());
            yield return new StringTrinket(SharedClientType.Machine.ToString());
            yield return new StringTrinket(SharedClientType.Designer.ToString());

        }
        
        /// <summary>
        /// The yield order must match the clientSizes name array in Create.
        /// </summary>
        private static IEnumerable<Trinket> ClientSizeToTrinketRow()
        {
            yield return new StringTrinket(SharedClientSize.Small.ToString());
            yield return new StringTrinket(SharedClientSize.Large.ToString());
            yield return new StringTrinket(SharedClientSize.None.ToString());
            
        }

        /// <summary>
        /// Groups keys by their form with non-word characters removed. Within a group, the first
        /// entry keeps its key, and each later entry gets its group index appended before the key
        /// is cleaned again. For example, "my-sys" and "mysys" both clean to "mysys", so they
        /// become "mysys" and "mysys1" in the enumeration order of the dictionary.
        /// </summary>
        private static Dictionary<string, Trinket> MakeValidUniqueKeys(Dictionary<string, string> dic)
        {
            return dic
                .GroupBy(x => Regex.Replace(x.Key, @"\W", string.Empty))
                .SelectMany(xs => xs.Select((x, idx) => new KeyValuePair<string, Trinket>(x.Key + (idx == 0 ? string.Empty : idx.ToString(System.Globalization.CultureInfo.InvariantCulture)), new StringTrinket (x.Value ?? string.Empty))))
                .OrderBy(x => x.Key)
                .ToDictionary(x => Regex.Replace(x.Key, @"\W", string.Empty), x => x.Value);
        }

        /// <summary>
        /// Same key cleaning as the string overload, but the existing trinket values are kept
        /// unchanged instead of being wrapped as strings.
        /// </summary>
        private static Dictionary<string, Trinket> MakeValidUniqueKeys<T>(Dictionary<string, T> dic) where T : Trinket
        {
            return dic
                .GroupBy(x => Regex.Replace(x.Key, @"\W", string.Empty))
                .SelectMany(xs => xs.Select((x, idx) => new KeyValuePair<string, Trinket>(x.Key + (idx == 0 ? string.Empty : idx.ToString(System.Globalization.CultureInfo.InvariantCulture)), x.Value)))
                .OrderBy(x => x.Key)
                .ToDictionary(x => Regex.Replace(x.Key, @"\W", string.Empty), x => x.Value);
        }

        /// <summary>
        /// Null tokens become empty strings, yielded in the AccessToken, IdentityToken,
        /// RefreshToken order used in Create.
        /// </summary>
        private static IEnumerable<Trinket> OpenIdLoginToTrinketRow(SharedOpenIdAuthenticationInfo openIdAuthenticationInfo)
        {
            yield return new StringTrinket(openIdAuthenticationInfo.AccessToken ?? string.Empty);
            yield return new StringTrinket(openIdAuthenticationInfo.IdentityToken ?? string.Empty);
            yield return new StringTrinket(openIdAuthenticationInfo.RefreshToken ?? string.Empty);
        }
    }
}
