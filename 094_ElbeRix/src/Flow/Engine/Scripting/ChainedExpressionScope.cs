/*
 * Links an expression scope to a parent so that lookups fall through levels. A subclass answers
 * only for its own level, and variable resolution otherwise moves to the parent, as do the runtime
 * flag, expectation, resolution context and function library by default.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    using ElbeRix.Flow.Engine.Scripting.Compilation;
    using ElbeRix.Flow.Engine.Scripting.FunctionLibrary;

    internal abstract class ChainedExpressionScope : IExpressionScope
    {
        public ChainedExpressionScope(IExpressionScope parent)
        {
            this.parent = parent;
        }
    
        private readonly IExpressionScope parent;
      
        protected IExpressionScope Parent
        {
            get
            {
                return this.parent;
            }
        }

        /// <summary>
        /// Checks this level first and only otherwise delegates to the parent, so the nearest level
        /// that defines a symbol wins.
        /// </summary>
        public IValue ResolveVariable(string symbol)
        {
            if (!this.HasVariableOnThisLevel(symbol)) 
                return this.parent.ResolveVariable(symbol);

            return this.ResolveVariableOnThisLevel(symbol);
        }

        protected abstract IValue ResolveVariableOnThisLevel(string symbol);
        protected abstract bool HasVariableOnThisLevel(string symbol);

        public virtual bool IsRuntime
        {
            get { return this.Parent.IsRuntime; }
        }

        public virtual ElbeRix.Flow.Engine.Model.Variables.IComplexContents Expectation
        {
            get { return this.Parent.Expectation; }
        }

        /// <summary>
        /// Searches this level, then the parent chain; false only when no level has the symbol or
        /// the chain ends.
        /// </summary>
        public bool HasVariable(string symbol)
        {
            if (this.HasVariableOnThisLevel(symbol))
                return true;

            if (this.parent != null)
                return this.parent.HasVariable(symbol);

            return false;
        }

        /// <summary>
        /// Null when there is no parent.
        /// </summary>
        public IExpressionResolutionContext ResolutionContext { get { return this.parent?.ResolutionContext; } }

        /// <summary>
        /// Virtual so that a level can supply its own library; the default reuses the parent's.
        /// </summary>
        public virtual IFunctionLibrary CreateFunctionLibrary()
        {
            return this.Parent.CreateFunctionLibrary();
        }
    }
}
