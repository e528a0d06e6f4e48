using System;

namespace ElbeRix.Flow.Engine.Model
{
    /// <summary>
    /// Base for model elements that carry a stable identity and a per-change version.
    /// </summary>
    public abstract class Executable
    {
        public Executable()
            : this(Guid.NewGuid()) {}

        /// <summary>
        /// A known identity still gets a fresh version, so the same concept is treated as a new
        /// revision.
        /// </summary>
        public Executable(Guid identity)
            : this(identity, Guid.NewGuid()) {}

        /// <summary>
        /// Use this overload to reproduce an element exactly, for example when both identifiers are
        /// already stored.
        /// </summary>
        public Executable(Guid identity, Guid version)
        {
            Identity = identity;
            Version = version;
        }

        /// <summary>
        /// The unique identity of this element.
        /// 
        /// This identity is used to decide wether or not two migrated activity's are the same "step"
        /// even they may never be equal to each other in their reflective properties.
        /// 
        /// Thinking about for example 1000 different instances of activitiy a, all of them are different, but
        /// they share the same identity, wich makes them all conceptionally the same.
        /// The same instance with a slightly different behavior would share the same concept identity, but not 
        /// the same version identity as the other instances.
        /// </summary>
        public Guid Identity { get; private set; }

        /// <summary>
        /// Implicit change that is always updated if a change is made.
        /// </summary>
        public Guid Version { get; private set; }
    }
}
