using System.Drawing;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp;

/// <summary>
/// Misst die Größe von Komponenten eines bestimmten Typs.
/// </summary>
public interface INavAppComponentMeasurer
{
    /// <summary>
    /// Berechnet die Größe für eine bestimmte Komponente.
    /// </summary>
    SizeF Measure(NavAppComponentType type);
}

/// <summary>
/// Die Arten von Komponenten, die gemessen werden können.
/// </summary>
public enum NavAppComponentType
{
    /// <summary>
    /// Zero is the enum's default, so an uninitialized NavAppComponentType value is measured as a
    /// Toggle.
    /// </summary>
    Toggle = 0
}
