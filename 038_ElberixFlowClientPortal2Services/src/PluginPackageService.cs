/*
 * Indexes the injected plugin packages by their Code so callers can fetch one package by that
 * code.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;

namespace Elberix.Flow.Client.Portal2.Services
{
    public class PluginPackageService : IPluginPackageService
    {
        private readonly Dictionary<string, IPluginPackage> packageMap = new Dictionary<string, IPluginPackage>();

        public PluginPackageService(IEnumerable<IPluginPackage> packages)
        {
            foreach (var package in packages)
            {
                // Dictionary.Add throws when two packages share a code, so a duplicate code makes
                // construction fail.
                this.packageMap.Add(package.Code, package);
            }
        }

        public IPluginPackage GetPluginPackageByCode(string code)
        {
            if (!this.packageMap.ContainsKey(code))
            {
                // An unknown code throws a general Exception naming the code instead of returning
                // null.
                throw new Exception("Package: " + code + " cannot be found");
            }

            return this.packageMap[code];
        }
    }
}
