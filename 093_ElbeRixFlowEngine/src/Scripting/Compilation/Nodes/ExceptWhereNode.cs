/*
 * Provides a where-node variant that sets the inherited exclude flag to true and reports false for
 * every translator.
 */
namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    using System.Threading.Tasks;
    using Scripting.Translation;

    public class
        ExceptWhereNode
            :
            WhereNodeBase
    {
        public ExceptWhereNode()
        {
            this.exclude = true;
        }

        public override Task<bool> CanTranslate<T>( IExpressionTranslator<T> translator, IExpressionScope scope )
        {
            return Task.FromResult( false );
        }
    }
}
