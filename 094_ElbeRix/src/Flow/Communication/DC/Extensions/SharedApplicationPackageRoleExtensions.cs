/*
 * Walks trees of application package roles, either flattening them into one list or rebuilding
 * them as fresh copies. Both recurse through each role's Children, which
 * ToSharedApplicationPackageRoles turns back into package roles carrying the parent's
 * ApplicationPackageID, so that id is passed down the whole tree.
 */
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Administration;
using System.Collections.Generic;
using ElbeRix.Framework.Attributes;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    [ApplicationPackage]
    public static class SharedApplicationPackageRoleExtensions
    {
        public static List<SharedRole> GetFlattenRoles( this IEnumerable<SharedApplicationPackageRole> roles )
        {
            var output = new List<SharedRole>();

            foreach (var role in roles)
            {
                // Each parent is added before its descendants, so the output is in pre-order.
                output.Add( role );
                output.AddRange( role.Children.ToSharedApplicationPackageRoles( role.ApplicationPackageID ).GetFlattenRoles() );
            }

            return output;
        }

        public static IEnumerable<SharedRole> RemapRoles( this IEnumerable<SharedApplicationPackageRole> roles )
        {
            // The top level is produced lazily as the caller enumerates, but each role's Children
            // list is built in full by the List constructor when that role is yielded.
            foreach (var role in roles)
                yield return
                    new SharedApplicationPackageRole
                    {
                        ApplicationPackageID = role.ApplicationPackageID,
                        DisplayName = role.DisplayName,
                        Path = role.Path,
                        Children = new List<SharedRole>( RemapRoles( role.Children.ToSharedApplicationPackageRoles( role.ApplicationPackageID ) ) )
                    };
        }
    }
}
