using Engine.Scripting2;

// ReSharper disable ConvertToPrimaryConstructor
#nullable enable

namespace ElbeRix.Flow.Engine.Scripting;

/// One name-module binding. Used both in actual environments and in declaration environments.
public record ModuleMap<T>(string Name, IModule<T> Module);
