/*
 * Wraps a trinket space so that any name that is not a built-in function can be read. When the
 * inner space lacks the name, the read falls back to an empty string trinket.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Data;
    using Framework.Util;
    using Model;
    using Scripting;

    public class PermissiveTrinketSpace : ITrinketSpace
    {
        private readonly ITrinketSpace inner;

        public PermissiveTrinketSpace(ITrinketSpace inner)
        {
            this.inner = inner;
        }

        public IEnumerable<string> Names => inner.Names;

        /// <summary>
        /// Contains never asks the inner space. It is true for unknown names and false for built-in
        /// function names, even when the inner space holds one.
        /// </summary>
        public bool Contains(string name) => !Functions.IsBuiltInFunction(name);

        /// <summary>
        /// The inner Read is reached only for built-in function names that the inner space lacks.
        /// </summary>
        public ValueTask<Trinket> Read(string name) => TryRead(name, out var task) ? task : inner.Read(name);

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            if (inner.TryRead(name, out task))
            {
                return true;
            }

            if (Functions.IsBuiltInFunction(name))
            {
                return false;
            }

            task = new ValueTask<Trinket>(StringTrinket.Empty);
            // Succeeds for every name except built-in functions, so callers never see a missing variable.
            return true;
        }
    }
}
