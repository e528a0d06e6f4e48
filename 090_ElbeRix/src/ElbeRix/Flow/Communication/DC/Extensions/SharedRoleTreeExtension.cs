/*
 * Answers questions about a role tree: display names, whether one node lies in another's subtree,
 * and which roles a selection covers. Roles form a tree through Children and are compared by Path;
 * some lookups ignore case and others do not. The tree's InheritChildren flag changes what a
 * selection means. When it is set, choosing a role reaches down to its descendants. When it is
 * clear, choosing a role reaches up to its ancestors. Private depth-first helpers serve the public
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class SharedRoleTreeExtension
    {
        /// <summary>
        /// Checks the tree's own name first, then searches the roles depth-first by Path ignoring
        /// case; a miss returns empty, not null.
        /// </summary>
        public static string GetDisplayNameOrStringEmpty(this SharedRoleTree tree, string name)
        {
            if (tree.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                return tree.DisplayName;
            }
            var foundInRoles = FindRoleNodeOrNull(tree.Roles, name);
            if (foundInRoles != null)
            {
                return foundInRoles.DisplayName;
            }
            return string.Empty;
        }

        /// <summary>
        /// checks if the _checkedNode_ is included in the _includedNode_ 's Tree. This check includes children of _checkedNode_
        /// </summary>
        public static bool IncludesNodeInSubTree(this SharedRoleTree tree, string checkedNode, string includedNode)
        {
            // The root counts only when both node names equal the tree name.
            if (tree.Name.Equals(checkedNode, StringComparison.OrdinalIgnoreCase) && checkedNode.Equals(includedNode, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // With InheritChildren set, includedNode must be checkedNode or lie below it; e.g.
            // with role A holding child B, checking A for B returns true.
            if (tree.InheritChildren)
            {
                if (tree.Name.Equals(checkedNode, StringComparison.OrdinalIgnoreCase) && tree.Roles.Any(r => IncludedInChildren(r, includedNode)))
                {
                    return true;
                }

                // If checkedNode is not found this gives null, which IncludedInChildren turns into
                // false.
                var foundRole = FindRoleNodeOrNull(tree.Roles, checkedNode);

                return IncludedInChildren(foundRole, includedNode);
            }
            else
            {
                // Without InheritChildren the search runs upward: includedNode must be
                // checkedNode, one of its ancestors, or the tree name; e.g. checking B for A
                // returns true.
                var foundRole = FindRoleNodeOrNull(tree.Roles, checkedNode);

                if (foundRole == null)
                {
                    return false;
                }

                // goes only from checked node upwards to the root
                return IncludedInParents(tree.Roles, foundRole, includedNode)
                       || tree.Name.Equals(includedNode, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Lazily yields each level's descendants before that level itself, e.g. B then A for root
        /// A with child B; f must not return null.
        /// </summary>
        private static IEnumerable<T> Flatten<T>(
            this IEnumerable<T> e, Func<T, IEnumerable<T>> f) =>
            e.SelectMany(c => f(c).Flatten(f)).Concat(e);
        
        public static IEnumerable<SharedRole> GetSharedRoles(this IEnumerable<SharedRoleTree> roleTrees, IEnumerable<string> paths)
        {
            var allRoles = roleTrees
                .SelectMany(t => t.Roles.Flatten(r => r.Children));

            // Paths are materialized once so the lazy filter does not re-enumerate the caller's
            // sequence for each role; matching is case-sensitive, and roles sharing a path across
            // trees are all returned.
            paths = paths.ToArray();
            return allRoles.Where(r => paths.Contains(r.Path));
        }

        /// <summary>
        /// Provides a complete list of inherited role trees from a set of chosen ids
        /// </summary>
        /// <param name="tree">given tree</param>
        /// <param name="roles">ids on which search operations should take place</param>
        public static IEnumerable<SharedRole> GetInheritedRoles(this SharedRoleTree tree, IEnumerable<SharedRole> roles)
        {
            // Reduces the roles to their paths; a null list is passed on as null.
            return tree.GetInheritedRoles(roles?.Select(x => x.Path));
        }

        /// <summary>
        /// Provides a complete list of inherited role trees from a set of chosen ids
        /// </summary>
        /// <param name="tree">given tree</param>
        /// <param name="roles">ids on which search operations should take place</param>
        public static IEnumerable<SharedRole> GetInheritedRoles(this SharedRoleTree tree, IEnumerable<string> roles)
        {
            // Walks pre-order: the visitor sees a role before it is pushed, so the stack holds
            // only that role's ancestors, nearest on top.
            void iterateRole(SharedRole r, Action<SharedRole, Stack<SharedRole>> visitor, Stack<SharedRole> path)
            {
                visitor(r, path);
                path.Push(r);
                foreach (var child in r.Children)
                {
                    iterateRole(child, visitor, path);
                }

                path.Pop();
            }

            var returnRoles = new List<SharedRole>();
            if (tree.Roles != null)
            {
                foreach (var rootRole in tree.Roles)
                {
                    iterateRole(rootRole, (r, path) =>
                    {
                        // A role qualifies when its path was requested or, with InheritChildren
                        // set, when an ancestor already qualified; e.g. requesting A in an
                        // inheriting tree adds A, then B under it.
                        if ((roles.Any(x => x == r.Path))
                            || (tree.InheritChildren
                                && path.Any(p => returnRoles.Any(rr => rr.Path == p.Path))))
                        {
                            //only execute if inheritChildren is false
                            //add parent nodes when checking with children to be included within the set
                            if (tree.InheritChildren == false)
                            {
                                //Gets the nodes in path which are not inside returnRoles
                                returnRoles.AddRange(
                                    path.Except(returnRoles));
                            }
                            // Without InheritChildren, the ancestors not yet collected were added
                            // just before this, nearest first, so requesting only B yields A then
                            // B.
                            returnRoles.Add(r);
                        }
                    }, new Stack<SharedRole>());
                }
            }

            // Roles come back in traversal order; a tree with null Roles yields an empty list.
            return returnRoles;
        }

        /// <summary>
        /// Keeps one role per selected chain. Without InheritChildren, the deepest selected role
        /// replaces its selected ancestors. With it, the topmost selected role blocks the ones
        /// below. For example, selecting A and its child B yields B, or A when InheritChildren is
        /// set.
        /// </summary>
        public static IEnumerable<SharedRole> GetExplicitRoles(this SharedRoleTree tree, IEnumerable<SharedRole> roles)
        {
            void iterateRole(SharedRole r, Action<SharedRole, Stack<SharedRole>> visitor, Stack<SharedRole> path)
            {
                visitor(r, path);
                path.Push(r);
                foreach (var child in r.Children)
                {
                    iterateRole(child, visitor, path);
                }

                path.Pop();
            }

            var returnRoles = new List<SharedRole>();
            if (tree.Roles != null)
            {
                foreach (var rootRole in tree.Roles)
                {
                    iterateRole(rootRole, (r, path) =>
                    {
                        if (roles.Any(x => x.Path == r.Path))
                        {
                            //only execute if inheritChildren is false
                            //add parent nodes when checking with children to be included within the set
                            if (tree.InheritChildren == false)
                            {
                                // Removes r's ancestors by role equality; Except also drops
                                // duplicate entries.
                                returnRoles = returnRoles.Except(path).ToList();
                                returnRoles.Add(r);
                                return;
                            }

                            //only execute if inheritChildren is true
                            if (path.Any(p => returnRoles.Contains(p)) == false)
                            {
                                returnRoles.Add(r);
                            }
                        }
                    }, new Stack<SharedRole>());
                }
            }

            return returnRoles;
        }

        /// <summary>
        /// Collects the paths from the matched node up to its root role and checks them with
        /// case-sensitive Contains.
        /// </summary>
        private static bool IncludedInParents(List<SharedRole> roles, SharedRole matchedNode, string includedNode)
        {
            var tmpPaths = new List<string>();

            AddPathToNode(roles, matchedNode, tmpPaths);

            return tmpPaths.Contains(includedNode);
        }

        /// <summary>
        /// Children are searched before the role itself, and paths are appended as the recursion
        /// unwinds, so finding B under A leaves B's path then A's; the node is matched by Equals,
        /// not by Path.
        /// </summary>
        private static bool AddPathToNode(List<SharedRole> roles, SharedRole matchedNode,
            List<string> pathToNode)
        {
            foreach (var role in roles)
            {
                if (AddPathToNode(role.Children, matchedNode, pathToNode))
                {
                    pathToNode.Add(role.Path);
                    return true;
                }

                if (role.Equals(matchedNode))
                {
                    pathToNode.Add(role.Path);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Null means no node was found and gives false; otherwise the role and all its descendants
        /// are compared by Path, ignoring case.
        /// </summary>
        private static bool IncludedInChildren(SharedRole role, string includedNode)
        {
            if (role == null)
            {
                return false;
            }

            if (role.Path.Equals(includedNode, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return role.Children.Any(childRole => IncludedInChildren(childRole, includedNode));
        }

        /// <summary>
        /// Pre-order depth-first search that returns the first role whose Path matches, ignoring
        /// case.
        /// </summary>
        private static SharedRole FindRoleNodeOrNull(List<SharedRole> roles, string checkedNode)
        {
            foreach (var role in roles)
            {
                if (role.Path.Equals(checkedNode, System.StringComparison.OrdinalIgnoreCase))
                {
                    return role;
                }

                var childRole = FindRoleNodeOrNull(role.Children, checkedNode);

                if (childRole != null)
                {
                    return childRole;
                }
            }

            return null;
        }
    }
}
