/*
 * Asynchronously supplies the Workflow model for a given AppId.
 */
using Client.Glossary;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine;

public interface IComponentSupplier
{
	ValueTask<Workflow> SupplyComponentAsync(AppId id);
}
