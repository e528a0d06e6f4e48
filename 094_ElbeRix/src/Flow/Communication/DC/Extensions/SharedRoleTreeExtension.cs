/*
 * Answers role questions over SharedRoleTree hierarchies, matching the tree by its Name and each
 * SharedRole node by its Path. The tree's InheritChildren flag sets the direction of inclusion:
 * when set, a role includes its descendants; when clear, a role includes its ancestors. One pair
 * of nodes can be tested, a selection can be widened to every role it implies, or a selection can
 * be narrowed by dropping roles another selected role already implies. Recursive depth-first
 * helpers do the searching, and the tree is only read.
 */
namespace ElbeRix.Flow.Communication.DC.Extensions {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ElbeRix.Flow.Communication.DC.Administration;
    using ElbeRix.Framework.Util;

    public static class SharedRoleTreeExtension {
        /// <summary>
        /// The tree's own Name is checked first, so a role whose Path equals the tree name is never
        /// reached here; otherwise the first role found depth-first by Path supplies the name, and
        /// no match gives an empty string.
        /// </summary>
        public static string GetDisplayNameOrStringEmpty(this SharedRoleTree tree, string name) {
            if (tree.Name.Equals(name, StringComparison.Ordinal)) {
                return tree.DisplayName;
            }

            SharedRole roleOrNull = FindRoleNodeOrNull(tree.Roles, name);
            if (roleOrNull != null) {
                return roleOrNull.DisplayName;
            } else {
                return string.Empty;
            }
        }

        /// <summary>
        ///     Determines whether a role is included in a role tree.
        ///     e.g. if the tree is the organization's role tree, and the role is a 'Manager'.
        ///     This function will return true if Manager is an explicit or inherited role.
        ///     It is ok for checkedNode and inheritedRole to be equal as a node is inherited in itself.
        /// </summary>
        /// <param name="tree">Role tree of which this method is a member.</param>
        /// <param name="checkedNode">Role used to test 'inheritednessness'.</param>
        /// <param name="includedNode">Role which should be included in this tree.</param>
        /// <returns>True if 'inheritedRole' is inherited in 'role', false otherwise.</returns>
        public static bool IncludesNodeInSubTree(this SharedRoleTree tree, string checkedNode, string includedNode) {
            // A node includes itself, but this shortcut covers only the tree root; a role asked
            // about itself is answered by the branches below.
            if (tree.Name.Equals(checkedNode, StringComparison.Ordinal) && checkedNode.Equals(includedNode, StringComparison.Ordinal)) {
                return true;
            } else if (tree.InheritChildren) {
                // With InheritChildren the root includes every role, so asking about the root
                // returns true as soon as any top-level subtree holds includedNode.
                bool isNotRoot = tree.Name.Equals(checkedNode, StringComparison.Ordinal) ? !tree.Roles.Any(r => IncludedInChildren(r, includedNode)) : true;

                if (!isNotRoot) {
                    return true;
                }

                // Otherwise checkedNode includes itself and its descendants; an unknown
                // checkedNode gives null, which IncludedInChildren turns into false. Example: with
                // Manager above Employee, Manager includes Employee but not the reverse.
                SharedRole roleOrNull = FindRoleNodeOrNull(tree.Roles, checkedNode);
                return IncludedInChildren(roleOrNull, includedNode);
            } else {
                SharedRole roleOrNull = FindRoleNodeOrNull(tree.Roles, checkedNode);

                if (roleOrNull == null) {
                    return false;
                }
                // Without InheritChildren a role includes the roles on its path up to the top
                // level, and the tree root counts as an ancestor of every role; here Employee
                // includes Manager.
                return IncludedInParents(tree.Roles, roleOrNull, includedNode) || tree.Name.Equals(includedNode, StringComparison.Ordinal);
            }
        }

        public static IEnumerable<SharedRole> GetSharedRoles(this IEnumerable<SharedRoleTree> roleTrees, IEnumerable<string> paths) {
            IEnumerable<SharedRole> allRoles = roleTrees.SelectMany(t => t.Roles.Flatten(r => r.Children));

            // Materialising paths once keeps the deferred Where from enumerating the caller's
            // sequence again for every role.
            paths = paths.ToArray();

            return allRoles.Where(r => paths.Contains(r.Path));
        }

        public static IEnumerable<SharedRole> GetInheritedRoles(this SharedRoleTree tree, IEnumerable<SharedRole> roles) {
            // A null list is passed on as null.
            return GetInheritedRoles(tree, roles != null ? roles.Select(x => x.Path) : null);
        }

        public static IEnumerable<SharedRole> GetInheritedRoles(this SharedRoleTree tree, IEnumerable<string> roles) {
            Action<SharedRole, Action<SharedRole, Stack<SharedRole>>, Stack<SharedRole>> iterateRole = null;

            // Pre-order walk: the visitor runs before the node is pushed, so path holds only the
            // node's ancestors, nearest parent on top.
            iterateRole = (r, visitor, path) => {
                visitor(r, path);
                path.Push(r);
                foreach (SharedRole child in r.Children) {
                    iterateRole(child, visitor, path);
                }
                path.Pop();
            };

            List<SharedRole> returnRoles = new List<SharedRole>();

            if (tree.Roles != null) {
                foreach (SharedRole r in tree.Roles) {
                    iterateRole(
                        r, (x, path) => {
                            // With InheritChildren a node also joins when an ancestor's Path is
                            // already in the result; since parents are visited first, requesting
                            // Manager also yields Employee.
                            if (roles.Any(y => y == x.Path) || (tree.InheritChildren && path.Any(p => returnRoles.Any(rr => rr.Path == p.Path)))) {
                                if (!tree.InheritChildren) {
                                    // Without InheritChildren a requested role brings its
                                    // ancestors instead, and Except keeps an ancestor already
                                    // added from appearing twice; requesting Employee gives
                                    // Manager, then Employee.
                                    returnRoles.AddRange(path.Except(returnRoles));
                                }
                                returnRoles.Add(x);
                            }
                        },
                        new Stack<SharedRole>());
                }
            }

            return returnRoles;
        }

        public static IEnumerable<SharedRole> GetExplicitRoles(this SharedRoleTree tree, IEnumerable<SharedRole> roles) {
            Action<SharedRole, Action<SharedRole, Stack<SharedRole>>, Stack<SharedRole>> iterateRole = null;

            iterateRole = (r, visitor, path) => {
                visitor(r, path);
                path.Push(r);
                foreach (SharedRole child in r.Children) {
                    iterateRole(child, visitor, path);
                }
                path.Pop();
            };

            List<SharedRole> returnRoles = new List<SharedRole>();

            if (tree.Roles != null) {
                foreach (SharedRole r in tree.Roles) {
                    iterateRole(
                        r,
                        (x, path) => {
                            if (roles.Any(x2 => x2.Path == x.Path)) {
                                if (!tree.InheritChildren) {
                                    // A deeper role implies its ancestors, so collected ancestors
                                    // are dropped; requesting Manager and Employee leaves only
                                    // Employee. The lambda captures the variable, so the replaced
                                    // list is what gets returned.
                                    returnRoles = returnRoles.Except(path).ToList();
                                    returnRoles.Add(x);
                                } else if (!path.Any(p => returnRoles.Contains(p))) {
                                    returnRoles.Add(x);
                                }
                            }
                        },
                        new Stack<SharedRole>());
                }
            }

            return returnRoles;
        }

        private static bool IncludedInParents(List<SharedRole> roles, SharedRole matchedNode, string includedNode) {
            List<string> pathToNode = new List<string>();
            AddPathToNode(roles, matchedNode, pathToNode);

            return pathToNode.Contains(includedNode);
        }

        private static bool AddPathToNode(List<SharedRole> roles, SharedRole matchedNode, List<string> pathToNode) {
            foreach (SharedRole role in roles) {
                // Children are searched before the role itself, and each caller appends its Path
                // as the recursion unwinds, so the list runs from the node up to its top-level
                // role. The node is matched with Equals, not by Path.
                if (AddPathToNode(role.Children, matchedNode, pathToNode)) {
                    pathToNode.Add(role.Path);
                    return true;
                }

                if (role.Equals(matchedNode)) {
                    pathToNode.Add(role.Path);
                    return true;
                }
            }
            return false;
        }

        private static bool IncludedInChildren(SharedRole role, string includedNode) {
            // A null role, from a failed lookup, counts as not found.
            if (role == null) {
                return false;
            }

            if (role.Path.Equals(includedNode, StringComparison.Ordinal)) {
                return true;
            }

            return role.Children.Any(childRole => IncludedInChildren(childRole, includedNode));
        }

        private static SharedRole FindRoleNodeOrNull(List<SharedRole> roles, string checkedNode) {
            foreach (SharedRole role in roles) {
                // A role is tested before its children, and the first Path match wins; an empty
                // list or no match gives null.
                if (role.Path.Equals(checkedNode, StringComparison.Ordinal)) {
                    return role;
                }

                SharedRole matchedNode = FindRoleNodeOrNull(role.Children, checkedNode);
                if (matchedNode != null) {
                    return matchedNode;
                }
            }

            return null;
        }
    }
}
