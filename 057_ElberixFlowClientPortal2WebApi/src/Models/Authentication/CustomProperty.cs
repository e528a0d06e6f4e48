/*
 * Data holder for a custom property definition: its name, Columns string, scope and value, plus
 * its type, using the shared type and scope enums.
 */
using System;
using System.Net.Http;
using System.Text.Json.Serialization;
using Elberix.Flow.Client.Portal2.Server.Communication.Administration;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Authentication
{
    public class CustomProperty
    {
        public string Name { get; set; }

        public SharedCustomPropertyType Type { get; set; }

        public string Columns { get; set; }

        public SharedCustomPropertyScope Scope { get; set; }

        public string Value { get; set; }
    }
}
