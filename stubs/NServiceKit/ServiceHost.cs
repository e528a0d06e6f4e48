// Stand-in for NServiceKit (not served here): the service-host contracts the Portal v1 folders use.
using System.Collections.Specialized;
using NServiceKit.ServiceInterface.ServiceModel;

namespace NServiceKit.ServiceHost
{
    /// <summary>Binds a request DTO to a path ("/jobs/{Id}") for the verbs listed ("GET,POST" or "GET POST"; none means any).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RouteAttribute : Attribute
    {
        public RouteAttribute(string path) : this(path, null)
        {
        }

        public RouteAttribute(string path, string verbs)
        {
            Path = path;
            Verbs = verbs;
        }

        public string Path { get; set; }

        public string Verbs { get; set; }
    }

    public interface IHttpRequest
    {
        string HttpMethod { get; }

        string PathInfo { get; }

        string ContentType { get; }

        NameValueCollection Headers { get; }

        NameValueCollection QueryString { get; }

        NameValueCollection FormData { get; }

        IFile[] Files { get; }

        Stream InputStream { get; }
    }

    public interface IHttpResponse
    {
        int StatusCode { get; set; }

        string ContentType { get; set; }

        Stream OutputStream { get; }

        void AddHeader(string name, string value);

        /// <summary>Ends the call: a request filter that closes the response keeps the service from running.</summary>
        void Close();

        bool IsClosed { get; }
    }

    public interface IFile
    {
        string FileName { get; }

        long ContentLength { get; }

        string ContentType { get; }

        Stream InputStream { get; }
    }

    public static class DtoUtils
    {
        /// <summary>The response DTO of a failed request: an ErrorResponse carrying the status.</summary>
        public static object CreateResponseDto(object request, ResponseStatus responseStatus)
        {
            return new ErrorResponse { ResponseStatus = responseStatus };
        }
    }
}

namespace NServiceKit.ServiceInterface
{
    using NServiceKit.ServiceHost;

    /// <summary>Base of the services: the host sets the current request and response before it calls Get/Post/Put/Delete/Any.</summary>
    public abstract class Service
    {
        public IHttpRequest Request { get; set; }

        public IHttpResponse Response { get; set; }
    }

    /// <summary>A failure a service reports with its own error code.</summary>
    public class ServiceResponseException : Exception
    {
        public ServiceResponseException(string errorCode, string errorMessage) : base(errorMessage)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; set; }
    }
}

namespace NServiceKit.ServiceInterface.ServiceModel
{
    public class ResponseStatus
    {
        public string ErrorCode { get; set; }

        public string Message { get; set; }

        public string StackTrace { get; set; }

        public List<ResponseError> Errors { get; set; }
    }

    public class ResponseError
    {
        public string ErrorCode { get; set; }

        public string FieldName { get; set; }

        public string Message { get; set; }
    }

    public class ErrorResponse
    {
        public ResponseStatus ResponseStatus { get; set; }
    }
}

namespace NServiceKit.Validation
{
    public class ValidationErrorField
    {
        public string ErrorCode { get; set; }

        public string FieldName { get; set; }

        public string ErrorMessage { get; set; }
    }
}

namespace NServiceKit.FluentValidation
{
    /// <summary>Base of a request validator (the request DTOs import its namespace).</summary>
    public abstract class AbstractValidator<T>
    {
    }
}

namespace NServiceKit.Configuration
{
    /// <summary>Lets another container (e.g. Autofac) build the services and what they need.</summary>
    public interface IContainerAdapter
    {
        T Resolve<T>();

        T TryResolve<T>();
    }
}
