using Client.Glossary;
using ElbeRix.Flow.Engine.Model;

// ReSharper disable ConvertToPrimaryConstructor
#nullable enable

namespace ElbeRix.Flow.Engine.Scripting;

/// <summary>
/// Describes a stored module; Type chooses how Source is read (script code or phrasebook JSON).
/// </summary>
public record FlowScriptModule
{
    /// The module's ID.
    public ModuleId Id { get; init; }

    /// The module's namespace name.
    public string Name { get; init; }

    /// The module's source.
    public string Source { get; init; }

    /// The type of module being referenced.
    public ModuleType Type { get; init; }

    /// <summary>
    /// An explicit constructor and Deconstruct give the same shape as a positional record while the
    /// properties stay init-only.
    /// </summary>
    public FlowScriptModule(
        ModuleId   Id,
        string     Name,
        string     Source,
        ModuleType Type)
    {
        this.Id     = Id;
        this.Name   = Name;
        this.Source = Source;
        this.Type   = Type;
    }

    public void Deconstruct(
        out ModuleId   Id,
        out string     Name,
        out string     Source,
        out ModuleType Type)
    {
        Id     = this.Id;
        Name   = this.Name;
        Source = this.Source;
        Type   = this.Type;
    }
}
