using System.Runtime.CompilerServices;

// A connector service's database context may use lazy-loading proxies (064's do); Castle's proxy
// assembly then derives from this assembly's internal entity types.
[assembly: InternalsVisibleTo("DynamicProxyGenAssembly2")]
