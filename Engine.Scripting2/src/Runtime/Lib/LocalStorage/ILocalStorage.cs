namespace Engine.Scripting2.Runtime.Lib.LocalStorage;

/// <summary>
/// The device storage that scripts keep data in between runs; hosts supply it through
/// <see cref="RuntimeOptions.WithLocalStorage"/>.
/// </summary>
public interface ILocalStorage;
