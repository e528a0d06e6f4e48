/*
 * Body for POST /translations, carrying the language code whose translations are requested.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/translations", "POST")]
    public class TranslationRequest
    {
        public String LanguageCode { get; set; }
    }
}
