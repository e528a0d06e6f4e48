// Stand-in for NServiceKit (not served here): the application host. It finds the services of the given
// assemblies, routes a request by its DTO's [Route] paths and verbs, binds the DTO from the route, query
// string, form and JSON body, builds the service through the container and writes its result as JSON.
using System.Collections.Specialized;
using System.Net;
using System.Reflection;
using System.Web;
using NServiceKit.Common.Web;
using NServiceKit.Configuration;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;
using NServiceKit.ServiceInterface.ServiceModel;
using NServiceKit.Text;

namespace Funq
{
    /// <summary>The host's container: the adapter's registrations, else autowiring by constructor.</summary>
    public class Container
    {
        public IContainerAdapter Adapter { get; set; }

        /// <summary>
        /// A type that cannot be resolved throws InvalidOperationException in this stub, whereas
        /// Funq throws its own ResolutionException.
        /// </summary>
        public object Resolve(Type type) => TryResolve(type) ?? throw new InvalidOperationException($"{type.Name} is not registered");

        public object TryResolve(Type type)
        {
            // This container has no registrations of its own, so without an Adapter it resolves
            // nothing; Funq has Register methods that add services to the container itself.
            if (Adapter == null)
            {
                return null;
            }
            var resolve = typeof(IContainerAdapter).GetMethod(nameof(IContainerAdapter.TryResolve)).MakeGenericMethod(type);
            return resolve.Invoke(Adapter, null);
        }

        /// <summary>Builds a type through its longest constructor, each argument taken from the container.</summary>
        public object Autowire(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }
    }
}

namespace NServiceKit.WebHost.Endpoints
{
    public abstract class AppHostBase : IHttpHandler, IAppHost
    {
        private readonly List<(RouteAttribute Route, string[] Segments, Type RequestType)> _routes = new List<(RouteAttribute, string[], Type)>();
        private readonly Dictionary<Type, (Type Service, Dictionary<string, MethodInfo> Methods)> _services = new Dictionary<Type, (Type, Dictionary<string, MethodInfo>)>();

        protected AppHostBase(string serviceName, params Assembly[] assembliesWithServices)
        {
            ServiceName = serviceName;
            var verbs = new[] { "GET", "POST", "PUT", "DELETE", "PATCH", "ANY" };
            foreach (var service in assembliesWithServices.SelectMany(a => a.GetTypes()).Where(t => typeof(Service).IsAssignableFrom(t) && !t.IsAbstract))
            {
                foreach (var method in service.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => verbs.Contains(m.Name.ToUpperInvariant()) && m.GetParameters().Length == 1))
                {
                    var requestType = method.GetParameters()[0].ParameterType;
                    if (!_services.TryGetValue(requestType, out var entry))
                    {
                        _services[requestType] = entry = (service, new Dictionary<string, MethodInfo>());
                        foreach (var route in requestType.GetCustomAttributes<RouteAttribute>())
                        {
                            _routes.Add((route, route.Path.Trim('/').Split('/'), requestType));
                        }
                    }
                    entry.Methods[method.Name.ToUpperInvariant()] = method;
                }
            }
        }

        public static AppHostBase Instance { get; private set; }

        public string ServiceName { get; }

        public Funq.Container Container { get; } = new Funq.Container();

        public List<Action<IHttpRequest, IHttpResponse, object>> RequestFilters { get; } = new List<Action<IHttpRequest, IHttpResponse, object>>();

        public List<Action<IHttpRequest, IHttpResponse, object>> ResponseFilters { get; } = new List<Action<IHttpRequest, IHttpResponse, object>>();

        public bool IsReusable => true;

        public abstract void Configure(Funq.Container container);

        public virtual AppHostBase Init()
        {
            Instance = this;
            Configure(Container);
            return this;
        }

        /// <summary>The ASP.NET entry: serves the request of the current context.</summary>
        public void ProcessRequest(HttpContext context)
        {
            Handle(new AspNetRequest(context.Request), new AspNetResponse(context.Response));
        }

        /// <summary>Routes, binds, runs the service and writes its answer.</summary>
        public void Handle(IHttpRequest request, IHttpResponse response)
        {
            object result;
            try
            {
                result = Execute(request, response);
            }
            catch (Exception ex)
            {
                var error = (ex as TargetInvocationException)?.InnerException ?? ex;
                // Every exception other than an HttpError answers 500 with the exception's type
                // name as error code in this stub; ServiceStack maps some exception types to other
                // statuses, such as ArgumentException to 400.
                result = error as HttpError ?? new HttpError(DtoUtils.CreateResponseDto(null, new ResponseStatus { ErrorCode = error.GetType().Name, Message = error.Message }),
                    HttpStatusCode.InternalServerError, error.GetType().Name, error.Message);
            }
            if (!response.IsClosed)
            {
                Write(result, response);
            }
        }

        private object Execute(IHttpRequest request, IHttpResponse response)
        {
            var path = request.PathInfo.Trim('/').Split('/');
            var verb = request.HttpMethod.ToUpperInvariant();
            foreach (var (route, segments, requestType) in _routes)
            {
                var variables = Match(segments, path);
                if (variables == null || (route.Verbs != null && !route.Verbs.ToUpperInvariant().Split(',', ' ').Select(v => v.Trim()).Contains(verb)))
                {
                    continue;
                }
                var (serviceType, methods) = _services[requestType];
                if (!methods.TryGetValue(verb, out var method) && !methods.TryGetValue("ANY", out method))
                {
                    continue;
                }
                var dto = Bind(requestType, request, variables);
                // A global request filter that closes the response does not stop the call here,
                // because only the attribute filters below are checked for IsClosed; in
                // ServiceStack a closed response after the global filters ends the request before
                // the service runs.
                RequestFilters.ForEach(f => f(request, response, dto));
                foreach (var filter in FilterAttributes<RequestFilterAttribute>(serviceType, method, requestType))
                {
                    filter.Execute(request, response, dto);
                    if (response.IsClosed)
                    {
                        return null;
                    }
                }
                var service = (Service)Container.Autowire(serviceType);
                service.Request = request;
                service.Response = response;
                var result = typeof(AppHostBase).GetMethod(nameof(Run), BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(requestType)
                    .Invoke(this, new[] { request, service, method, dto });
                ResponseFilters.ForEach(f => f(request, response, result));
                foreach (var filter in FilterAttributes<ResponseFilterAttribute>(serviceType, method, requestType))
                {
                    filter.Execute(request, response, result);
                }
                return method.ReturnType == typeof(void) && result == null ? new HttpResult(HttpStatusCode.NoContent) : result;
            }
            throw new HttpError(HttpStatusCode.NotFound, $"No route for {verb} /{string.Join("/", path)}");
        }

        /// <summary>The filters put on the service, then on its method, then on the request DTO.</summary>
        private static IEnumerable<TFilter> FilterAttributes<TFilter>(Type serviceType, MethodInfo method, Type requestType) where TFilter : Attribute
        {
            return serviceType.GetCustomAttributes<TFilter>().Concat(method.GetCustomAttributes<TFilter>())
                .Concat(requestType.GetCustomAttributes<TFilter>());
        }

        /// <summary>The runner a host gives each call; override to act before calls or to answer their exceptions.</summary>
        public virtual ServiceRunner<TRequest> CreateServiceRunner<TRequest>(ActionContext actionContext)
        {
            return new ServiceRunner<TRequest>(this, actionContext);
        }

        private object Run<TRequest>(IHttpRequest request, Service service, MethodInfo method, TRequest dto)
        {
            var runner = CreateServiceRunner<TRequest>(new ActionContext());
            return runner.Execute(new RequestContext(request), r => method.Invoke(service, new object[] { r }), dto);
        }

        private sealed class RequestContext : IRequestContext
        {
            private readonly IHttpRequest _request;

            public RequestContext(IHttpRequest request)
            {
                _request = request;
            }

            public string PathInfo => _request.PathInfo;

            public string GetHeader(string name) => _request.Headers[name];
        }

        private static Dictionary<string, string> Match(string[] segments, string[] path)
        {
            // a last variable ending in * ("{Id*}") takes the rest of the path, which may be empty
            var wildcard = segments[segments.Length - 1].EndsWith("*}");
            if (segments.Length != path.Length && !(wildcard && path.Length >= segments.Length - 1))
            {
                return null;
            }
            var variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (var i = 0; i < segments.Length && i < path.Length; i++)
            {
                if (wildcard && i == segments.Length - 1)
                {
                    variables[segments[i].Trim('{', '}', '*')] = Uri.UnescapeDataString(string.Join("/", path.Skip(i)));
                }
                else if (segments[i].StartsWith("{") && segments[i].EndsWith("}"))
                {
                    variables[segments[i].Trim('{', '}')] = Uri.UnescapeDataString(path[i]);
                }
                else if (!string.Equals(segments[i], path[i], StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
            }
            return variables;
        }

        /// <summary>A JSON body fills the DTO first; then form fields, the query string and route variables set its properties by name.</summary>
        private static object Bind(Type requestType, IHttpRequest request, Dictionary<string, string> variables)
        {
            object dto = null;
            if ((request.ContentType ?? "").StartsWith("application/json", StringComparison.OrdinalIgnoreCase))
            {
                using (var reader = new StreamReader(request.InputStream))
                {
                    dto = JsonSerializer.DeserializeFromString(reader.ReadToEnd(), requestType);
                }
            }
            dto = dto ?? Activator.CreateInstance(requestType);
            var values = new List<KeyValuePair<string, string>>();
            foreach (var collection in new[] { request.FormData, request.QueryString })
            {
                values.AddRange(collection.AllKeys.Where(k => k != null).Select(k => new KeyValuePair<string, string>(k, collection[k])));
            }
            values.AddRange(variables);
            foreach (var pair in values)
            {
                var property = requestType.GetProperty(pair.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(dto, Convert(pair.Value, property.PropertyType));
                }
            }
            return dto;
        }

        private static object Convert(string value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(string))
            {
                return value;
            }
            if (string.IsNullOrEmpty(value))
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            if (target == typeof(Guid))
            {
                return Guid.Parse(value);
            }
            if (target.IsEnum)
            {
                return Enum.Parse(target, value, true);
            }
            if (typeof(IConvertible).IsAssignableFrom(target))
            {
                return System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
            }
            return JsonSerializer.DeserializeFromString(value, type);
        }

        private static void Write(object result, IHttpResponse response)
        {
            var status = HttpStatusCode.OK;
            if (result is HttpError error)
            {
                status = error.StatusCode;
                result = error.Response ?? DtoUtils.CreateResponseDto(null, new ResponseStatus { ErrorCode = error.ErrorCode, Message = error.Message });
            }
            else if (result is HttpResult httpResult)
            {
                status = httpResult.StatusCode;
                foreach (var header in httpResult.Headers)
                {
                    response.AddHeader(header.Key, header.Value);
                }
                response.ContentType = httpResult.ContentType;
                result = httpResult.Response;
            }
            response.StatusCode = (int)status;
            switch (result)
            {
                case null:
                    return;
                case Stream stream:
                    response.ContentType = response.ContentType ?? "application/octet-stream";
                    using (stream)
                    {
                        stream.CopyTo(response.OutputStream);
                    }
                    return;
                case byte[] bytes:
                    response.ContentType = response.ContentType ?? "application/octet-stream";
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                    return;
            }
            // Any result that is not a stream or byte array is always written as JSON (a string is
            // written as it is); ServiceStack picks the format from the Accept header or the
            // format query parameter, such as XML or JSV.
            response.ContentType = response.ContentType ?? "application/json";
            var text = result as string ?? JsonSerializer.SerializeToString(result);
            var body = System.Text.Encoding.UTF8.GetBytes(text);
            response.OutputStream.Write(body, 0, body.Length);
        }
    }

    /// <summary>Serves the host on System.Net's HttpListener (a self-hosted program or a test).</summary>
    public abstract class AppHostHttpListenerBase : AppHostBase, IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        protected AppHostHttpListenerBase(string serviceName, params Assembly[] assembliesWithServices) : base(serviceName, assembliesWithServices)
        {
        }

        /// <summary>Listens on the prefix (e.g. "http://127.0.0.1:8085/") and serves each request on the thread pool.</summary>
        public virtual void Start(string urlBase)
        {
            _listener.Prefixes.Add(urlBase);
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await _listener.GetContextAsync();
                    }
                    catch (Exception) when (!_listener.IsListening)
                    {
                        return;
                    }
                    _ = Task.Run(() =>
                    {
                        using (var response = context.Response)
                        {
                            Handle(new ListenerRequest(context.Request, urlBase), new ListenerResponse(response));
                        }
                    });
                }
            });
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
