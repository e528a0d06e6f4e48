/*
 * ModuleProvider describes a module by its kind, name and source text. Id is init-only and is not
 * set by the constructor, so it stays at its default unless an object initializer sets it.
 */
using Client.Glossary;
using ElbeRix.Framework.Serialization;
using System;

namespace ElbeRix.Flow.Engine.Model
{
    public enum ModuleType
    {
        Source,
        Phrasebook
    }

    public class ModuleProvider : ITypeConvertable
    {
        public ModuleProvider(ModuleType type, string name, string source)
        {
            Type = type;
            Name = name;
            Source = source;
        }

        public ModuleId Id { get; init; }
        public ModuleType Type { get; }
        public string Name { get; }
        public string Source { get; }
    }
}
