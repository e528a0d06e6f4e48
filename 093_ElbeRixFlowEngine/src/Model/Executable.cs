/*
 * Gives each executable an identity and a version Guid, either freshly generated or supplied, and
 * only this class can change them after construction.
 */
using System;

namespace ElbeRix.Flow.Engine.Model
{
    public abstract class Executable
    {
        /// <summary>
        /// Gets a fresh identity and version.
        /// </summary>
        public Executable()
            : this(System.Guid.NewGuid(), System.Guid.NewGuid())
        {
        }

        public Executable(System.Guid identity, System.Guid version)
        {
            this.Identity = identity;
            this.Version = version;
        }

        public System.Guid Identity { get; private set; }
        
        public System.Guid Version { get; private set; }
    }
}
