using Client.Glossary;
using ElbeRix.Framework.Util;

namespace Client.Core.Script;

/// <summary>One script per app id.</summary>
public interface IScriptCache
{
    Task StoreScript(AppId id, string script);
    IMaybe<string> GetScript(AppId id);
}
