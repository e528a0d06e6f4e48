/*
 * Contract that turns a query string into its parametrized form, using the session and a parameter
 * list builder, with an optional filter and optional global variables.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Portal.Services.Query.QueryBuilders;

namespace ElbeRix.Portal.Services.Query
{
    public interface IQueryParametrizationService
    {
        string Parametrize(string query, IWebSession session, ParameterListBuilder parameterListBuilder, Dictionary<string, string> filter = null, Dictionary<string, string> globalVariables = null);
    }
}
