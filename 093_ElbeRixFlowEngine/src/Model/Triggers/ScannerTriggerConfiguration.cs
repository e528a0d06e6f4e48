/*
 * Marks a scanner trigger source, which carries no settings of its own.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Triggers
{
    public class ScannerTriggerConfiguration : ITypeConvertable { }
}
