/*
 * Builds the stores and vaults for a data root. Stores creates one file store per area under
 * root/area/files and pairs it with a list of known file names, which is filled only for
 * workflows. AllVaults wires four of those stores into vaults and gives logos the
 * EnvironmentConfiguration store. FakeVaults instead gives each vault its own fake store.
 */
using ElbeRix.Framework.DotNet.Storage;
using System;
using System.Collections.Generic;
using System.IO;

namespace ElbeRix.Flow.Server.Vault
{
    public class VaultContainerFactory
    {
        public static Dictionary<string, Tuple<IVaultStore, string[]>> Stores(string dataRoot)
        {
            var store = new Dictionary<string, Tuple<IVaultStore, string[]>>();
            store.Add("Workflows",
                      new Tuple<IVaultStore, string[]>(new FileStore(GetFilesPath(dataRoot, "Workflows")), WorkflowVault.FileNames));

            store.Add("FlowServerObjects",
                     new Tuple<IVaultStore, string[]>(new FileStore(GetFilesPath(dataRoot, "FlowServerObjects")), new string[] { }));

            store.Add("Executions",
                      new Tuple<IVaultStore, string[]>(new FileStore(GetFilesPath(dataRoot, "Executions")), new string[] { }));

            store.Add("EnvironmentConfiguration",
                      new Tuple<IVaultStore, string[]>(new FileStore(GetFilesPath(dataRoot, "EnvironmentConfiguration")), new string[] { }));

            return store;
        }

        public static VaultContainer AllVaults(string dataRoot)
        {
            // Each call builds new store objects, so two containers made from the same root do not
            // share store instances.
            var stores = Stores(dataRoot);

            return new VaultContainer(
                new FlowServerObjectVault(stores["FlowServerObjects"].Item1),
                new ExecutionVault(stores["Executions"].Item1),
                 new LogoVault(stores["EnvironmentConfiguration"].Item1),
                new WorkflowVault(stores["Workflows"].Item1));
        }

        public static VaultContainer FakeVaults()
            => new VaultContainer(
                new FlowServerObjectVault(new FakeFileStore()),
                new ExecutionVault(new FakeFileStore()),
                 new LogoVault(new FakeFileStore()),
                new WorkflowVault(new FakeFileStore()));

        private static string GetFilesPath(string root, string sourceName)
             => Path.Combine(root, sourceName, "files");
    }
}
