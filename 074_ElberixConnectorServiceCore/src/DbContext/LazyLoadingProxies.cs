using System.Runtime.CompilerServices;

// A connector service's context with lazy-loading proxies (066, 067, 068) proxies the base
// context's internal entities (Partner) too; the proxy assembly must see them.
[assembly: InternalsVisibleTo("DynamicProxyGenAssembly2")]
