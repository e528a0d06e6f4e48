// Stand-in for Debian's xsp4 (mono-xsp4 4.2), which does not start on Mono 6.8: its server classes name TLS types
// that Mono.Security no longer holds. Serves one classic ASP.NET application (Global.asax, Web.config, bin/) from
// --root under the virtual path --applications (default /) on http://--address:--port/, each request handed to
// System.Web's HttpRuntime in the application's own domain. This program must be in the application's bin/.
// mono bin/Xsp.exe --root <folder> --port 5091 [--address 127.0.0.1] [--applications /api]
using System.Net;
using System.Web;
using System.Web.Hosting;

namespace Xsp
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string Arg(string name, string fallback)
            {
                var i = Array.IndexOf(args, name);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
            }
            var root = Path.GetFullPath(Arg("--root", "."));
            // The whole --applications value is taken as one virtual path for the --root folder,
            // whereas xsp4 reads a comma-separated list of virtual:physical pairs and serves each
            // of them.
            var virtualPath = Arg("--applications", "/");
            var host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), virtualPath, root);
            var address = Arg("--address", "127.0.0.1");
            var port = Arg("--port", "8080");
            host.Start($"http://{address}:{port}{virtualPath.TrimEnd('/')}/", virtualPath, root);
            Console.WriteLine($"Listening on address: {address}");
            Console.WriteLine($"Root directory: {root}");
            Console.WriteLine($"Listening on port: {port} (non-secure)");
            // Runs until the process is killed, unlike xsp4, which by default stops when Return is
            // pressed.
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>Lives in the application's domain: listens and hands each request to HttpRuntime.</summary>
    public class Host : MarshalByRefObject
    {
        private readonly HttpListener listener = new HttpListener();

        public override object InitializeLifetimeService() => null;

        public void Start(string prefix, string virtualPath, string root)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    var context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context, virtualPath, root)));
                }
            }) { IsBackground = true }.Start();
        }
    }

    /// <summary>One HttpListener request as System.Web reads it and answers it.</summary>
    public class ListenerWorkerRequest : HttpWorkerRequest
    {
        private readonly HttpListenerContext context;
        private readonly string virtualPath;
        private readonly string root;
        private readonly byte[] body;

        public ListenerWorkerRequest(HttpListenerContext context, string virtualPath, string root)
        {
            this.context = context;
            this.virtualPath = virtualPath;
            this.root = root.TrimEnd('/') + "/";
            using (var buffer = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
        }

        public override string GetUriPath() => Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
        public override string GetQueryString() => context.Request.Url.Query.TrimStart('?');
        public override string GetRawUrl() => context.Request.RawUrl;
        public override string GetHttpVerbName() => context.Request.HttpMethod;
        public override string GetHttpVersion() => "HTTP/" + context.Request.ProtocolVersion;
        public override string GetRemoteAddress() => context.Request.RemoteEndPoint.Address.ToString();
        public override int GetRemotePort() => context.Request.RemoteEndPoint.Port;
        public override string GetLocalAddress() => context.Request.LocalEndPoint.Address.ToString();
        public override int GetLocalPort() => context.Request.LocalEndPoint.Port;
        public override string GetAppPath() => virtualPath;
        public override string GetAppPathTranslated() => root;
        public override string GetFilePath() => GetUriPath();
        public override string GetFilePathTranslated() => MapPath(GetFilePath());
        public override string GetPathInfo() => "";

        public override string MapPath(string path)
        {
            var relative = path.StartsWith(virtualPath, StringComparison.OrdinalIgnoreCase) ? path.Substring(virtualPath.Length) : path;
            return Path.Combine(root, relative.TrimStart('/'));
        }

        public override string GetKnownRequestHeader(int index) => context.Request.Headers[GetKnownRequestHeaderName(index)];
        public override string GetUnknownRequestHeader(string name) => context.Request.Headers[name];

        public override string[][] GetUnknownRequestHeaders() =>
            context.Request.Headers.AllKeys.Where(k => GetKnownRequestHeaderIndex(k) < 0).Select(k => new[] { k, context.Request.Headers[k] }).ToArray();

        public override byte[] GetPreloadedEntityBody() => body;
        public override int GetPreloadedEntityBodyLength() => body.Length;
        public override int GetTotalEntityBodyLength() => body.Length;
        public override bool IsEntireEntityBodyIsPreloaded() => true;
        public override int ReadEntityBody(byte[] buffer, int size) => 0;

        public override void SendStatus(int statusCode, string statusDescription)
        {
            context.Response.StatusCode = statusCode;
            context.Response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value) => SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);

        public override void SendUnknownResponseHeader(string name, string value)
        {
            // the listener writes its own length, chunking and connection headers
            if (name == "Content-Length" || name == "Transfer-Encoding" || name == "Connection" || name == "Keep-Alive")
            {
                return;
            }
            if (name == "Content-Type")
            {
                context.Response.ContentType = value;
                return;
            }
            context.Response.AppendHeader(name, value);
        }

        public override void SendResponseFromMemory(byte[] data, int length) => context.Response.OutputStream.Write(data, 0, length);

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename))
            {
                file.Position = offset;
                var data = new byte[length];
                SendResponseFromMemory(data, file.Read(data, 0, data.Length));
            }
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length) => throw new NotSupportedException();

        public override void FlushResponse(bool finalFlush) => context.Response.OutputStream.Flush();

        public override void EndOfRequest() => context.Response.Close();
    }
}
