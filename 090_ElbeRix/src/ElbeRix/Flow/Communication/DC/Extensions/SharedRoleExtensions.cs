/*
 * Converts role lists in two ways: one maps roles into application package roles, and the other
 * rebuilds a role subtree from a chosen list against an original tree. Both are iterators, so
 * nothing runs until the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    /// <summary>
    /// Extensions to simplify handling <see cref="SharedRole"/>
    /// </summary>
    public static class SharedRoleExtensions
    {
        public static IEnumerable<SharedApplicationPackageRole> ToSharedApplicationPackageRoles(
            this List<SharedRole> sharedRoles, System.Guid applicationPackageId)
        {
            foreach (var role in sharedRoles)
            {
                // Children is assigned straight from the source role, and every entry gets the
                // same package id.
                yield return new SharedApplicationPackageRole {ApplicationPackageID = applicationPackageId, Children = role.Children, DisplayName = role.DisplayName, Path = role.Path};
            }
        }

        /// <summary>
        /// Provides a complete list of subroles recursively from a list of a chosen roles and found in the original tree.
        /// </summary>
        public static IEnumerable<SharedRole> GetRolesRecursively(
            this IEnumerable<SharedRole> childNodes, List<SharedRole> originalTreeRoles)
        {
            foreach (var role in childNodes)
            {
                foreach (var treeRole in originalTreeRoles)
                {
                    // Paths match by ordinal equality, and each match yields a new role with the
                    // tree's display name. Its children come from matching the same chosen list
                    // against the tree role's children, so only chosen children remain.
                    if (role.Path == treeRole.Path)
                    {
                        yield return new SharedRole
                        {
                            DisplayName = treeRole.DisplayName,
                            Path = treeRole.Path,
                            Children = GetRolesRecursively(childNodes, treeRole.Children).ToList()
                        };
                    }
                }
            }
        }
    }
}
