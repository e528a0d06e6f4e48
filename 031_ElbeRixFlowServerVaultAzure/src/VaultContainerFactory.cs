/*
 * Builds the four blob-backed stores that the Flow Server vaults use, one container per store
 * named after its dictionary key, and wraps them in a VaultContainer. Stores pairs each store with
 * a list of file names, and AllVaults hands each store, cast to IFileStore, to its vault.
 */
using ElbeRix.Flow.Server.Vault.Azure;
using ElbeRix.Framework.DotNet.Storage;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.Vault.Azure
{
    public static class VaultContainerFactory
    {
        public static Dictionary<string, Tuple< IVaultStore,string[]>> Stores(string name, string key)
        {
            Dictionary<string, Tuple< IVaultStore, string[]>> stores = new Dictionary<string, Tuple<IVaultStore,string[]> >();
           
            // Only the Workflows entry carries file names, from WorkflowVault.FileNames, while the
            // other entries get empty arrays; the constructor lowercases each name, so this
            // container is "workflows".
            stores.Add("Workflows", new Tuple<IVaultStore,string[]>(new BlobStore("Workflows", name, key),WorkflowVault.FileNames));
            stores.Add("FlowServerObjects", new Tuple<IVaultStore, string[]>(new BlobStore("FlowServerObjects", name, key), new string[] { }));
            stores.Add("Executions", new Tuple<IVaultStore, string[]>(new BlobStore("Executions", name, key), new string[] { }));
            stores.Add("EnvironmentConfiguration", new Tuple<IVaultStore, string[]>(new BlobStore("EnvironmentConfiguration", name, key), new string[] { }));
            
            return stores;
        }

        public static VaultContainer AllVaults(VaultSettings settings)
        {
            var stores = VaultContainerFactory.Stores(settings.AccountName, settings.AccountKey);
            
            // The casts succeed because BlobStore implements IFileStore, and the logo vault is
            // backed by the EnvironmentConfiguration container.
            return new VaultContainer(new FlowServerObjectVault((IFileStore)stores["FlowServerObjects"].Item1), new ExecutionVault((IFileStore)stores["Executions"].Item1), new LogoVault((IFileStore)stores["EnvironmentConfiguration"].Item1), new WorkflowVault((IFileStore)stores["Workflows"].Item1));
        }
    }
}
