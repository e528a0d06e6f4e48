/*
 * Abstract root of the syntax tree hierarchy; it carries no state or behaviour. The evaluable
 * nodes derive from it through OperandNode.
 */
using ElbeRix.Flow.Engine.Exceptions;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Formatting;
using ElbeRix.Flow.Engine.Interpretation;
using ElbeRix.Flow.Engine.Model.Expressions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation.Xml;
using ElbeRix.Framework.Plugins.PluginManagement;
using ElbeRix.Flow.Engine.Interpretation.Expressions;
using ElbeRix.Flow.Engine.Model.Execution;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Functions;
using ElbeRix.Flow.Engine.Scripting.Translation.OData;
using ElbeRix.Flow.Engine.Scripting.Analysis.Visitors;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    /// <summary>
    /// Base class for all nodes in the tree that a compiled expression is.
    /// </summary>
    public abstract class SyntaxTreeNode
    {
        /// <summary>
        /// The constructor is protected, so only subclasses can call it.
        /// </summary>
        protected SyntaxTreeNode()
        {
        }
    }
}
