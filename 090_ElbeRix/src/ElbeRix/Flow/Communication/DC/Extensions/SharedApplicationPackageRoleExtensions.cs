/*
 * Walks trees of application package roles; each role's children are converted using the parent's
 * ApplicationPackageID before recursing.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
  public static class SharedApplicationPackageRoleExtensions
  {
    /// <summary>
    /// Lazily yields a new copy of each role, rebuilding Children at every depth into new lists, so
    /// the copied tree's child lists are not those of the input.
    /// </summary>
    public static IEnumerable<SharedRole> RemapRoles(this IEnumerable<SharedApplicationPackageRole> roles)
    {
      foreach (SharedApplicationPackageRole childRole in roles)
      {
        yield return new SharedApplicationPackageRole
        {
          ApplicationPackageID = childRole.ApplicationPackageID,
          DisplayName = childRole.DisplayName,
          Path = childRole.Path,
          Children = new List<SharedRole>(RemapRoles(childRole.Children.ToSharedApplicationPackageRoles(childRole.ApplicationPackageID)))
        };
      }
    }

    /// <summary>
    /// Flattens the tree depth-first in pre-order, so each role is followed by all of its
    /// descendants. For example, A with children B (which has child C) and D gives A, B, C, D.
    /// </summary>
    public static List<SharedRole> GetFlattenRoles(this IEnumerable<SharedApplicationPackageRole> roles)
    {
      var rolesFlatten = new List<SharedRole>();

      foreach (var role in roles)
      {
        rolesFlatten.Add(role);
        rolesFlatten.AddRange(role.Children.ToSharedApplicationPackageRoles(role.ApplicationPackageID)
          .GetFlattenRoles());
      }
      return rolesFlatten;
    }
  }
}
