using System;
using System.Net;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.Exceptions;
using Elberix.Flow.Client.Portal2.Misc.ErrorHandling;

namespace Elberix.Flow.Client.Portal2.Web.Api.ErrorHandling
{
    public static class ExceptionMiddlewareExtension
    {
        public static void ConfigureExceptionHandler(this IApplicationBuilder app, ILog logger, IMiddlewareExceptionMapper middlewareExceptionMapper)
        {
            app.UseExceptionHandler(appError =>
            {
                appError.Run(async context =>
                {
                    //Get the exception handler feature
                    var contextFeature = context.Features.Get<IExceptionHandlerFeature>();

                    // Without the feature there is no exception to map, so the response is left as
                    // it is.
                    if (contextFeature == null)
                    {
                        return;
                    }

                    var flattenedException = contextFeature.Error;

                    //Extract the first exception from the flattened aggregate exception
                    //so we can we can map that to the correct error response and write it back to the caller
                    if (contextFeature.Error is AggregateException)
                    {
                        // Tasks wrap failures in AggregateException. The innermost cause of the
                        // first inner exception is what gets mapped to a status.
                        flattenedException = middlewareExceptionMapper.GetFirstExceptionFromAggregateException(contextFeature.Error);
                    }

                    //Map the exception exception to NcException
                    INcException mappedNcException = middlewareExceptionMapper.CreateNcException(flattenedException);

                    //Log Error messages if it is a default flow exception
                    if (mappedNcException is PortalException)
                    {
                        // A PortalException result is logged with the full exception text,
                        // including its stack trace.
                        logger.Error($"Something went wrong: {flattenedException}");
                    }

                    //The handling for unauthorized and conflict exceptions are handled in the flow server
                    //eventhough they might be unexpected from the portal2's point of view
                    //and will (in those cases) log the same exception twice (once for the portal2 and once for the flow server)
                    //which is not necessary, so we hide it here
                    if (mappedNcException.ErrorResponse.ErrorCode != HttpStatusCode.Unauthorized && mappedNcException.ErrorResponse.ErrorCode != HttpStatusCode.Conflict)
                    {
                        logger.Error(
                            $"Error {mappedNcException.ErrorResponse.ErrorCode} when calling {mappedNcException.ErrorResponse.RootComponent} : {mappedNcException.ErrorResponse.DetailedText}");
                    }

                    //Write response status
                    context.Response.ContentType = "application/json";
                    // The mapped error code doubles as the HTTP status, so Conflict becomes 409.
                    // The body is the error response serialized with camelCase property names.
                    context.Response.StatusCode = (int) mappedNcException.ErrorResponse.ErrorCode;

                    //Serialize the ncException to a string that represents the body and write to the response
                    await context.Response.WriteAsync(JsonSerializer.Serialize(mappedNcException.ErrorResponse,
                        new JsonSerializerOptions
                        {
                            PropertyNamingPolicy = JsonNamingPolicy.CamelCase
                        }));
                });
            });
        }
    }
}
