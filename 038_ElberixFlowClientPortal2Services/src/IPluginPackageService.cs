/*
 * Declares a lookup of a plugin package by its code string.
 */
namespace Elberix.Flow.Client.Portal2.Services
{
  using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
  using Elberix.Flow.Client.Portal2.Plugins;

  public interface IPluginPackageService
  {
    IPluginPackage GetPluginPackageByCode(string code);
  }
}
