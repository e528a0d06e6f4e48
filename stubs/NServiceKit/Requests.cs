// Stand-in for NServiceKit (not served here): the request and response of ASP.NET and of HttpListener as the services see them.
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Web;
using NServiceKit.ServiceHost;

namespace NServiceKit.WebHost.Endpoints
{
    internal sealed class AspNetRequest : IHttpRequest
    {
        private readonly HttpRequest _request;

        public AspNetRequest(HttpRequest request)
        {
            _request = request;
        }

        public string HttpMethod => _request.HttpMethod;

        public string PathInfo => string.IsNullOrEmpty(_request.PathInfo) ? _request.AppRelativeCurrentExecutionFilePath.TrimStart('~') : _request.PathInfo;

        public string ContentType => _request.ContentType;

        public NameValueCollection Headers => _request.Headers;

        public NameValueCollection QueryString => _request.QueryString;

        public NameValueCollection FormData => _request.Form;

        public IFile[] Files => Enumerable.Range(0, _request.Files.Count).Select(i => _request.Files[i])
            .Select(f => (IFile)new UploadedFile(f.FileName, f.ContentType, f.InputStream)).ToArray();

        public Stream InputStream => _request.InputStream;
    }

    internal sealed class AspNetResponse : IHttpResponse
    {
        private readonly HttpResponse _response;

        public AspNetResponse(HttpResponse response)
        {
            _response = response;
        }

        public int StatusCode { get => _response.StatusCode; set => _response.StatusCode = value; }

        public string ContentType { get => _response.ContentType; set => _response.ContentType = value; }

        public Stream OutputStream => _response.OutputStream;

        public void AddHeader(string name, string value) => _response.AddHeader(name, value);

        /// <summary>
        /// Close only marks the response closed so that the host skips writing its result;
        /// ServiceStack's Close also ends the underlying response's output.
        /// </summary>
        public void Close() => IsClosed = true;

        public bool IsClosed { get; private set; }
    }

    internal sealed class UploadedFile : IFile
    {
        public UploadedFile(string fileName, string contentType, Stream inputStream)
        {
            FileName = fileName;
            ContentType = contentType;
            InputStream = inputStream;
        }

        public string FileName { get; }

        public long ContentLength => InputStream.Length;

        public string ContentType { get; }

        public Stream InputStream { get; }
    }

    /// <summary>A listener request; url-encoded and multipart forms are read into FormData and Files.</summary>
    internal sealed class ListenerRequest : IHttpRequest
    {
        private readonly HttpListenerRequest _request;
        private readonly List<IFile> _files = new List<IFile>();

        public ListenerRequest(HttpListenerRequest request, string urlBase)
        {
            _request = request;
            PathInfo = "/" + request.Url.AbsolutePath.Substring(new Uri(urlBase).AbsolutePath.Length).TrimStart('/');
            var contentType = request.ContentType ?? "";
            if (contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                using (var reader = new StreamReader(request.InputStream))
                {
                    FormData = HttpUtility.ParseQueryString(reader.ReadToEnd());
                }
            }
            else if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            {
                ReadMultipart(contentType.Substring(contentType.IndexOf("boundary=", StringComparison.Ordinal) + 9).Trim('"'));
            }
        }

        public string HttpMethod => _request.HttpMethod;

        public string PathInfo { get; }

        public string ContentType => _request.ContentType;

        public NameValueCollection Headers => _request.Headers;

        public NameValueCollection QueryString => _request.QueryString;

        public NameValueCollection FormData { get; } = new NameValueCollection();

        public IFile[] Files => _files.ToArray();

        public Stream InputStream => _request.InputStream;

        private void ReadMultipart(string boundary)
        {
            var body = new MemoryStream();
            _request.InputStream.CopyTo(body);
            var data = body.ToArray();
            var latin1 = Encoding.GetEncoding("ISO-8859-1");
            var text = latin1.GetString(data);
            foreach (var part in text.Split(new[] { "--" + boundary }, StringSplitOptions.None).Skip(1))
            {
                var headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (headerEnd < 0)
                {
                    continue;
                }
                var headers = part.Substring(0, headerEnd);
                var content = latin1.GetBytes(part.Substring(headerEnd + 4, Math.Max(0, part.Length - headerEnd - 6)));
                var name = Attribute(headers, "name");
                var fileName = Attribute(headers, "filename");
                if (fileName == null)
                {
                    FormData.Add(name, Encoding.UTF8.GetString(content));
                }
                else
                {
                    var type = headers.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith("Content-Type:", StringComparison.OrdinalIgnoreCase));
                    _files.Add(new UploadedFile(fileName, type?.Substring(13).Trim(), new MemoryStream(content)));
                }
            }
        }

        private static string Attribute(string headers, string name)
        {
            var key = " " + name + "=\"";
            var start = headers.IndexOf(key, StringComparison.OrdinalIgnoreCase);
            return start < 0 ? null : headers.Substring(start + key.Length, headers.IndexOf('"', start + key.Length) - start - key.Length);
        }
    }

    internal sealed class ListenerResponse : IHttpResponse
    {
        private readonly HttpListenerResponse _response;

        public ListenerResponse(HttpListenerResponse response)
        {
            _response = response;
        }

        public int StatusCode { get => _response.StatusCode; set => _response.StatusCode = value; }

        public string ContentType { get => _response.ContentType; set => _response.ContentType = value; }

        public Stream OutputStream => _response.OutputStream;

        public void AddHeader(string name, string value) => _response.AddHeader(name, value);

        /// <summary>
        /// As with the ASP.NET response, Close only sets the flag and leaves the listener response
        /// open; the host closes it when the request's using block disposes it.
        /// </summary>
        public void Close() => IsClosed = true;

        public bool IsClosed { get; private set; }
    }
}
