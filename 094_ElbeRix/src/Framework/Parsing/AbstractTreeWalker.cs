using System;
using System.Collections.Generic;

namespace ElbeRix.Framework.Parsing
{
    /// <summary>
    /// Walks an AbstractNode tree depth-first through child nodes only, skipping tokens, and calls
    /// enter and exit callbacks registered by node type. An enter callback receives the parent's
    /// context and returns the context for that node's children. An exit callback runs after all
    /// children and receives the context the node was entered with. Types without a callback pass
    /// the context through unchanged. Registering a type again replaces its earlier callbacks.
    /// </summary>
    public class AbstractTreeWalker<TContext>
    {
        public static AbstractTreeWalker<TContext> StartingAt(AbstractNode root)
        {
            return new AbstractTreeWalker<TContext>(root);
        }

        private readonly AbstractNode _root;
        private readonly Dictionary<string, Func<AbstractNode, TContext, TContext>> _enterFuncs = new Dictionary<string, Func<AbstractNode, TContext, TContext>>();
        private readonly Dictionary<string, Action<AbstractNode, TContext>> _exitFuncs = new Dictionary<string, Action<AbstractNode, TContext>>();

        private AbstractTreeWalker(AbstractNode root)
        {
            _root = root;
        }

        public AbstractTreeWalker<TContext> On(string nodeName, Func<AbstractNode, TContext, TContext> enterFunc)
        {
            // This overload sets only the enter callback, so an exit callback registered earlier
            // for the same name stays in place.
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
            var childcontext = InvokeEnter(node, context);
            
            // Every child gets the context returned by enter, and siblings do not see each other's
            // changes because Visit returns nothing. Recursion depth equals tree depth.
            foreach (var child in node.ChildNodes()) Visit(child, childcontext);

            // Exit receives the incoming context, not the child context.
            InvokeExit(node, context);
        }

        private TContext InvokeEnter(AbstractNode node, TContext context)
        {
            if (_enterFuncs.ContainsKey(node.Type)) { return _enterFuncs[node.Type](node, context); }
            return context;
        }

        private void InvokeExit(AbstractNode node, TContext context)
        {
            if (_exitFuncs.ContainsKey(node.Type)) { _exitFuncs[node.Type](node, context); }
        }
    }
}
