/*
 * A Swashbuckle operation filter that adds five optional request headers to every documented API
 * operation: sitting key, session key, user, language and device id. With these, Swagger UI shows
 * input fields for them. Swashbuckle calls Apply once per operation while it generates the
 * document. Because each header is marked not required, nothing is enforced at request time.
 */
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Web.Api.Misc
{
    public class AddHeaderParameterFilter : IOperationFilter
    {
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            // Operations without parameters arrive with a null list, so a list is created before
            // the headers are appended. Any existing parameters are kept, and the headers go after
            // them.
            if (operation.Parameters == null)
                operation.Parameters = new List<OpenApiParameter>();

            operation.Parameters.Add(new OpenApiParameter
            {
                Name = "SITTING_KEY",
                Description = "Sitting Key",
                In = ParameterLocation.Header,
                Required = false
            });

            operation.Parameters.Add(new OpenApiParameter
            {
                Name = "SESSION_KEY",
                Description = "Session Key",
                In = ParameterLocation.Header,
                Required = false
            });

            operation.Parameters.Add(new OpenApiParameter
            {
                Name = "User",
                Description = "User",
                In = ParameterLocation.Header,
                Required = false
            });

            operation.Parameters.Add(new OpenApiParameter
            {
                Name = "Language",
                Description = "Language",
                In = ParameterLocation.Header,
                Required = false
            });

            operation.Parameters.Add(new OpenApiParameter
            {
                Name = "DEVICE_ID",
                Description = "DeviceId",
                In = ParameterLocation.Header,
                Required = false
            });
        }
    }
}
