/*
 * Keeps one resolved value per logical call context, stored in CallContext logical data under a
 * GUID key that each manager instance draws once; OnCreateLifetimeManager returns a new manager,
 * and so a new key.
 */
using Unity.Lifetime;
using System;
using System.Runtime.Remoting.Messaging;

namespace ElbeRix.NoXamarinCommon.DependencyInjection
{
    public class PerCallContexLifetimeManager : LifetimeManager, ITypeLifetimeManager
    {
        private readonly string key = Guid.NewGuid().ToString();

        public override Object GetValue(ILifetimeContainer container = null)
        {
            return CallContext.LogicalGetData(key);
        }

        public override void RemoveValue(ILifetimeContainer container = null)
        {
            // Writes null rather than freeing the slot, so GetValue then returns null.
            CallContext.LogicalSetData(key, null);
        }

        public override void SetValue(Object newValue, ILifetimeContainer container = null)
        {
            CallContext.LogicalSetData(key, newValue);
        }

        protected override LifetimeManager OnCreateLifetimeManager()
        {
            return new PerCallContexLifetimeManager();
        }
    }
}
