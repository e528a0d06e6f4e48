/*
 * Holds control selectors as an ordered list of nodes, each a head selector with an optional list
 * of children, and exposes them as one flat list. A node contributes its head only when
 * HeadVisible, and its children only when both HeadVisible and ChildrenVisible are set. Every
 * mutating method returns an UpdateRange for where rows appeared or vanished in that flat list.
 * The range is computed from the summed visible rows of the nodes before the affected node. Nodes
 * are found by Guid, and when ids repeat the first match wins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public class GroupMemberTree : IReadOnlyList<IControlSelector>
    {
        private readonly List<Node> _nodes = new List<Node>();

        private class Node
        {
            public Guid Id { get; }
            public IControlSelector Selector { get; }
            public IReadOnlyCollection<IControlSelector> Children { get; }
            public bool ChildrenVisible { get; set; }
            public bool HeadVisible { get; set; }

            public Node(Guid id, IControlSelector selector, IEnumerable<IControlSelector> children, bool headVisible,
                bool childrenVisible)
            {
                Id = id;
                Selector = selector;
                // Children are copied into a new list, so later changes to the caller's sequence
                // do not alter the tree, and the child count stays fixed.
                Children = children.ToList();
                HeadVisible = headVisible;
                ChildrenVisible = childrenVisible;
            }
        }

        /// <summary>
        /// Counts the rows this node occupies in the flat list: 0 when the head is hidden, 1 for a
        /// head alone, and 1 plus the child count when the children are shown.
        /// </summary>
        private static int FlattenedCount(Node node)
        {
            if (!node.HeadVisible)
            {
                return 0;
            }
            return 1 + (node.ChildrenVisible ? node.Children.Count : 0);
        }

        /// <summary>
        /// Sums the rows of all nodes before this one. For nodes A (visible head, 2 visible
        /// children), B (hidden head) and C, C starts at 3 + 0 = 3. If the node is not in the list,
        /// every node is counted.
        /// </summary>
        private int FlattenedIndexOf(Node node)
        {
            return _nodes.TakeWhile(n => !ReferenceEquals(n, node)).Sum(FlattenedCount);
        }

        public IEnumerable<IControlSelector> ControlSelectors
        {
            get
            {
                foreach (var node in _nodes)
                {
                    if (node.HeadVisible)
                    {
                        yield return node.Selector;
                    }

                    if (node.ChildrenVisible && node.HeadVisible)
                    {
                        foreach (var c in node.Children)
                        {
                            yield return c;
                        }
                    }
                }
            }
        }

        public UpdateRange Add(Guid id, IControlSelector selector, bool visible)
        {
            return Add(id, selector, Enumerable.Empty<IControlSelector>(), visible, false);
        }

        public UpdateRange Add(
            Guid id,
            IControlSelector selector,
            IEnumerable<IControlSelector> children,
            bool headVisible,
            bool childrenVisible)
        {
            var node = new Node(id, selector, children, headVisible, childrenVisible);
            _nodes.Add(node);
            // The node is appended last, so its start equals the total rows of all earlier nodes.
            return new UpdateRange(FlattenedIndexOf(node), 0, FlattenedCount(node));
        }

        public UpdateRange Remove(Guid id)
        {
            var node = _nodes.FirstOrDefault(n => n.Id == id);
            if (node == null)
            {
                return UpdateRange.Empty;
            }
            // Taken before removal, because once the node is gone the search would no longer stop
            // at it and would sum every node.
            var index = FlattenedIndexOf(node);
            _nodes.Remove(node);
            var count = (node.HeadVisible ? 1 : 0) + ((node.HeadVisible && node.ChildrenVisible) ? node.Children.Count : 0);
            return new UpdateRange(index, count, 0);
        }

        public UpdateRange RemoveFirstWhere<T>(Func<T, bool> predicate) where T : IControlSelector
        {
            var node = _nodes.FirstOrDefault(n => (n.Selector is T) && predicate((T) n.Selector));

            return node == null ? UpdateRange.Empty : Remove(node.Id);
        }

        public UpdateRange InsertBefore(Guid id, Guid relativeToId, IControlSelector selector, bool visible)
        {
            var newNode = new Node(id, selector, Enumerable.Empty<IControlSelector>(), visible, false);
            var positionIndex = _nodes.FirstIndexWhere(n => n.Id == relativeToId);
            if (positionIndex >= 0)
            {
                // The new node takes the flat position of the node it goes before, so that
                // position is read before inserting. An unknown relativeToId adds nothing and
                // returns an empty range.
                var index = FlattenedIndexOf(_nodes[positionIndex]);
                _nodes.Insert(positionIndex, newNode);
                return new UpdateRange(index, 0, FlattenedCount(newNode));
            }
            return UpdateRange.Empty;
        }

        public UpdateRange SetChildrenVisible(Guid id, bool visible)
        {
            // First throws InvalidOperationException for an unknown id, unlike Remove, which
            // returns an empty range.
            var node = _nodes.First(n => n.Id == id);
            // Children of a hidden head stay hidden, so toggling them changes no visible rows; the
            // flag is still recorded for when the head is shown.
            if (!node.HeadVisible)
            {
                node.ChildrenVisible = visible;
                return UpdateRange.Empty;
            }
            if (node.ChildrenVisible == visible)
            {
                return UpdateRange.Empty;
            }
            node.ChildrenVisible = visible;
            if (node.ChildrenVisible)
            {
                return new UpdateRange(FlattenedIndexOf(node) + 1, 0, node.Children.Count);
            }
            else
            {
                return new UpdateRange(FlattenedIndexOf(node) + 1, node.Children.Count, 0);
            }
        }

        public UpdateRange SetHeadVisible(Guid id, bool visible)
        {
            var node = _nodes.First(n => n.Id == id);
            if (node.HeadVisible == visible)
            {
                return UpdateRange.Empty;
            }
            node.HeadVisible = visible;
            // The start index is the same whether the head is shown or hidden, since
            // FlattenedIndexOf counts only earlier nodes. What differs is whether 1 row, or 1 plus
            // the children, is added or removed.
            if (node.HeadVisible)
            {
                if (node.ChildrenVisible)
                {
                    return new UpdateRange(FlattenedIndexOf(node), 0, 1 + node.Children.Count);
                }
                return new UpdateRange(FlattenedIndexOf(node), 0, 1);
            }
            else
            {
                if (node.ChildrenVisible)
                {
                    return new UpdateRange(FlattenedIndexOf(node), 1 + node.Children.Count, 0);
                }
                return new UpdateRange(FlattenedIndexOf(node), 1, 0);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ControlSelectors.GetEnumerator();
        }

        public IEnumerator<IControlSelector> GetEnumerator()
        {
            return ControlSelectors.GetEnumerator();
        }

        /// <summary>
        /// Count and the indexer re-enumerate all nodes on every call, so indexing through the
        /// whole list costs time quadratic in its length.
        /// </summary>
        public int Count => ControlSelectors.Count();
        public IControlSelector this[int index] => ControlSelectors.ElementAt(index);
    }
}
