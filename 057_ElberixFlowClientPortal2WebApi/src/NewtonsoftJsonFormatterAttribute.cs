/*
 * Makes the controllers or actions it decorates use Newtonsoft.Json instead of System.Text.Json
 * for request bodies and responses. As a model convention, it rewrites body parameters at startup
 * so they bind through NewtonsoftJsonBodyModelBinder. As an action filter, it swaps the output
 * formatter on object results after the action runs. Both the binder and the output formatter take
 * their serializer settings from MvcNewtonsoftJsonOptions.
 */
using System.Buffers;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Binders;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.ObjectPool;
using Microsoft.Extensions.Options;

public class NewtonsoftJsonFormatterAttribute : ActionFilterAttribute, IControllerModelConvention, IActionModelConvention
{
    /// <summary>
    /// The controller-level convention applies the action rule to each of the controller's actions,
    /// so the attribute on a class covers every action in it.
    /// </summary>
    public void Apply(ControllerModel controller)
    {
        foreach (var action in controller.Actions)
        {
            Apply(action);
        }
    }

    public void Apply(ActionModel action)
    {
        // Only parameters bound explicitly from the body are changed. Parameters without
        // BindingInfo, and query, route and header parameters, keep their default binders.
        var parameters = action.Parameters.Where(p => p.BindingInfo?.BindingSource == BindingSource.Body);

        foreach (var parameter in parameters)
        {
            parameter.BindingInfo.BinderType = typeof(NewtonsoftJsonBodyModelBinder);
        }
    }

    public override void OnActionExecuted(ActionExecutedContext context)
    {
        if (context.Result is ObjectResult objectResult)
        {
            var services = context.HttpContext.RequestServices;
            var jsonOptions = services.GetService<IOptions<MvcNewtonsoftJsonOptions>>();

            // The System.Text.Json formatter is removed and a Newtonsoft one added to this result.
            // When a result has its own formatters, MVC negotiates among those instead of the
            // global list.
            objectResult.Formatters.RemoveType<SystemTextJsonOutputFormatter>();
            objectResult.Formatters.Add(new NewtonsoftJsonOutputFormatter(
                jsonOptions.Value.SerializerSettings,
                services.GetRequiredService<ArrayPool<char>>(),
                services.GetRequiredService<IOptions<MvcOptions>>().Value,
                jsonOptions.Value));
            // Returning here skips the base call, which is reached only for results that are not
            // ObjectResult, such as files or plain status codes.
            return;
        }

        base.OnActionExecuted(context);
    }
}

/// <summary>
/// Body binder created by MVC through BinderType, with its constructor arguments resolved from the
/// container. It hands the base binder a Newtonsoft-only formatter list.
/// </summary>
public class NewtonsoftJsonBodyModelBinder : BodyModelBinder
{
    public NewtonsoftJsonBodyModelBinder(
        ILoggerFactory loggerFactory,
        ArrayPool<char> charPool,
        IHttpRequestStreamReaderFactory readerFactory,
        ObjectPoolProvider objectPoolProvider,
        IOptions<MvcOptions> mvcOptions,
        IOptions<MvcNewtonsoftJsonOptions> jsonOptions)
        : base(GetInputFormatters(loggerFactory, charPool, objectPoolProvider, mvcOptions, jsonOptions), readerFactory)
    {
    }

    /// <summary>
    /// Returns a single input formatter, so a body handled by this binder is read only by
    /// Newtonsoft. Its logger is categorized under the binder type.
    /// </summary>
    private static IInputFormatter[] GetInputFormatters(
        ILoggerFactory loggerFactory,
        ArrayPool<char> charPool,
        ObjectPoolProvider objectPoolProvider,
        IOptions<MvcOptions> mvcOptions,
        IOptions<MvcNewtonsoftJsonOptions> jsonOptions)
    {
        var options = jsonOptions.Value;
        return new IInputFormatter[]
        {
            new NewtonsoftJsonInputFormatter(
                loggerFactory.CreateLogger<NewtonsoftJsonBodyModelBinder>(),
                options.SerializerSettings,
                charPool,
                objectPoolProvider,
                mvcOptions.Value,
                options)
        };
    }
}
