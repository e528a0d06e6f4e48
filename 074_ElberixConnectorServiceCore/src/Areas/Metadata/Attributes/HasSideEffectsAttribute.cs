using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

/// <summary>
///     An attribute explicitly stating a method as having or not having side-effects.
///     A method or process that makes changes to persistent data or other state that
///     could impact the success or failure of the current process e.g. In a web query
///     or database call, this might include making changes to files, HTTP posts or PUTS,
///     or changes made to database values.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class HasSideEffectsAttribute : Attribute
{
    /// <summary>
    /// The attribute without a value states that the method has side-effects.
    /// </summary>
    public HasSideEffectsAttribute() : this(true) { }

    /// <summary>
    /// Passing false is an explicit declaration, which differs from leaving the attribute off.
    /// </summary>
    public HasSideEffectsAttribute(bool hasSideEffects)
    {
        HasSideEffects = hasSideEffects;
    }

    public bool HasSideEffects { get; }
}
