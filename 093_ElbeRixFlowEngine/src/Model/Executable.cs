using System;

namespace ElbeRix.Flow.Engine.Model
{
    /// <summary>
    /// Base class that carries a fixed identity and version, both set once in the constructor.
    /// </summary>
    public abstract class Executable
    {
        public Executable(System.Guid identity, System.Guid version)
        {
            this.Identity = identity;
            this.Version = version;
        }

        public System.Guid Identity { get; private set; }
        
        public System.Guid Version { get; private set; }
    }
}
