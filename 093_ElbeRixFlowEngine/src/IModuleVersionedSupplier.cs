/*
 * Gets a FlowScript module by id asynchronously and its id-to-version pair synchronously. Both
 * results are IMaybe, so either may be empty.
 */
using Client.Glossary;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine;

public interface IModuleVersionedSupplier
{
	ValueTask<IMaybe<FlowScriptModule>> GetModule(ModuleId id);
	IMaybe<KeyValuePair<ModuleId, ModuleVersion>> GetModuleVersion(ModuleId id);
}
