using System;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
    /// <summary>
    /// Older name for any screen element template read back from JSON; use InteractionItemTemplate.
    /// </summary>
    [Obsolete("Use InteractionItemTemplate.")]
    public interface IInteractionItemTemplate : ITypeConvertable
    {
    }
}
