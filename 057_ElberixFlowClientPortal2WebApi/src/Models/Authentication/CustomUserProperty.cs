/*
 * Data holder for one user's value of a custom property, identified by Id and the user's Login,
 * with the shared definition attached as CustomProperty.
 */
using Elberix.Flow.Client.Portal2.Server.Communication.Administration;
using System;
using System.Net.Http;
using System.Text.Json.Serialization;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Authentication
{
    public class CustomUserProperty
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Login { get; set; }

        public SharedCustomPropertyType Type { get; set; }

        public string Value { get; set; }

        public SharedCustomProperty CustomProperty { get; set; }
    }
}
