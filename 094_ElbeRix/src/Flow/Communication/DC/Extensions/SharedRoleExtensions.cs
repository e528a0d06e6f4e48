/*
 * Copies roles into package role records tagged with a package id, and rebuilds role trees by
 * matching paths against an original tree. Both methods are lazy iterators, so nothing runs until
 * the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Framework.Attributes;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class SharedRoleExtensions
    {
        #region Generate package configuration roles

        [ApplicationPackage]
        public static IEnumerable<SharedApplicationPackageRole> ToSharedApplicationPackageRoles(this List<SharedRole> sharedRoles, Guid applicationPackageId)
        {
            foreach (var sharedRole in sharedRoles)
            {
                // Children is assigned as is and not converted, so nested roles keep their
                // SharedRole form.
                yield return new SharedApplicationPackageRole
                    {
                        ApplicationPackageID = applicationPackageId,
                        Children = sharedRole.Children,
                        DisplayName = sharedRole.DisplayName,
                        Path = sharedRole.Path
                    };
            }
        }

        #endregion

        #region Redirect role

        [ApplicationPackage]
        public static IEnumerable<SharedRole> GetRolesRecursively(this IEnumerable<SharedRole> childNodes, List<SharedRole> originalTreeRoles)
        {
            foreach (var currentNode in childNodes)
            {
                foreach (var originalNode in originalTreeRoles)
                {
                    // Every original role whose path equals a child node's path yields a new role.
                    // That role takes the original's name and path, and its children come from a
                    // recursive call that reuses the same childNodes with the original's children.
                    // A descendant is therefore kept only if its path also appears in childNodes,
                    // and ToList forces that evaluation.
                    if (currentNode.Path == originalNode.Path)
                        yield return new SharedRole
                        {
                            DisplayName = originalNode.DisplayName,
                            Path = originalNode.Path,
                            Children = GetRolesRecursively(childNodes, originalNode.Children).ToList()
                        };
                }
            }
        }

        #endregion
    }
}
