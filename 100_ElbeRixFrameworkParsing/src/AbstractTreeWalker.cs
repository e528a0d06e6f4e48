/*
 * Walks a parse tree depth-first, running a registered enter function before a node's children and
 * an exit function after them, chosen by node type. The context returned by a node's enter
 * function is handed to its children, so state can be scoped down the tree. Build it with
 * StartingAt, register handlers with On, then call Go.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Framework.Parsing
{
    public class AbstractTreeWalker<TContext>
    {
        private readonly AbstractNode _root;
        private readonly Dictionary<string, Func<AbstractNode, TContext, TContext>> _enterFuncs =
            new Dictionary<string, Func<AbstractNode, TContext, TContext>>();

        private readonly Dictionary<string, Action<AbstractNode, TContext>> _exitFuncs =
            new Dictionary<string, Action<AbstractNode, TContext>>();

        private AbstractTreeWalker(AbstractNode root)
        {
            _root = root;
        }

        public static AbstractTreeWalker<TContext> StartingAt(AbstractNode root)
        {
            return new AbstractTreeWalker<TContext>(root);
        }

        public AbstractTreeWalker<TContext> On(string nodeName, Func<AbstractNode, TContext, TContext> enterFunc)
        {
            // Replaces any earlier enter function for this type but leaves a previously registered
            // exit function in place.
            _enterFuncs[nodeName] = enterFunc;
            return this;
        }

        public AbstractTreeWalker<TContext> On(string nodeName, Func<AbstractNode, TContext, TContext> enterFunc, Action<AbstractNode, TContext> exitFunc)
        {
            _enterFuncs[nodeName] = enterFunc;
            _exitFuncs[nodeName] = exitFunc;
            return this;
        }
        
        public void Go(TContext startContext)
        {
            Visit(_root, startContext);
        }

        private void Visit(AbstractNode node, TContext context)
        {
            var newContext = InvokeEnter(node, context);

            foreach (var childNode in node.ChildNodes())
            {
                Visit(childNode, newContext);
            }

            // Receives the context this node was entered with, not the one its enter function
            // returned for its children.
            InvokeExit(node, context);
        }

        private TContext InvokeEnter(AbstractNode node, TContext context)
        {
            if (!_enterFuncs.ContainsKey(node.Type))
            {
                // Node types without an enter function pass the context through unchanged.
                return context;
            }
            return _enterFuncs[node.Type](node, context);
        }

        private void InvokeExit(AbstractNode node, TContext context)
        {
            if (_exitFuncs.ContainsKey(node.Type))
            {
                _exitFuncs[node.Type](node, context);
            }
        }

    }
}
