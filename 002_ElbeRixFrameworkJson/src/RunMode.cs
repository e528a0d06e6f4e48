/*
 * Internal two-valued mode marker: Framework or Core.
 */
namespace ElbeRix.Framework.Json {
    enum RunMode {
        Framework,

        Core,
    }
}
