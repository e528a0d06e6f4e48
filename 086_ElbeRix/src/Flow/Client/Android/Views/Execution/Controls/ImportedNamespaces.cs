// The namespaces some control views (header, text block, record field, signature) import: their generation's
// execution-control contracts and view extensions. No folder holds them, and the views use nothing from them.
namespace ElbeRix.Flow.Client.Core.Contracts { }
namespace ElbeRix.Flow.Client.Android.Extensions { }
