/*
 * Reads every row of the Partners table through the raw connection of an EF context. For each
 * partner it loads the integrations, configuration authorizations and tags from the related
 * tables, serializes the assembled partner to JSON, and writes that text back into the same row's
 * PublicKey column. ToV2 is the only public entry point. Each private Add* helper runs one
 * parameterized SELECT, filtered by a partner or integration id, and fills a collection on the
 * object it is given. All commands share the one connection opened in ToV2, so every reader is
 * closed before the next command runs on it.
 */
using Microsoft.EntityFrameworkCore;

using Elberix.Connector.Service.Core.Areas.Configuration.Util;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.DbContext;

using System.Data;
using System.Data.Common;
using System.Text;
using System.Text.Json;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services;

public class ConvertToV2
{
    public static void ToV2(ConnectorDbContextBase dbContext)
    {
        // The connection belongs to the context, so it is not disposed when this method
        // returns.
        var dbConnection = dbContext.Database.GetDbConnection();
        // None of the helpers open the connection themselves; they all rely on it being open from
        // here.
        dbConnection.Open();

        using var command = dbConnection.CreateCommand();
        // The ordinal reads below follow this select list: 0 is Id, 1 is Name, and so on up to 7,
        // which is ForceTrusted.
        command.CommandText =
            @"SELECT Id, Name, Version, PartnerPublicKey, PublicKey
    ,PrivateKey, ApiKey, ForceTrusted
FROM Partners";

        var partners = new List<Elberix.Connector.Service.Core.Areas.Partner.Model.Partner>();
        var reader = command.ExecuteReader();

        while (reader.Read())
        {
            // Name is read without a null check. The other text columns turn DBNull into null, and
            // a null ForceTrusted becomes false.
            partners.Add(new Model.Partner()
            {
                Id = reader.GetGuid(0),
                Name = reader.GetString(1),
                Version = reader.IsDBNull(2) ? null : reader.GetString(2),
                PartnerPublicKey = reader.IsDBNull(3) ? null : reader.GetString(3),
                PublicKey = reader.IsDBNull(4) ? null : reader.GetString(4),
                PrivateKey = reader.IsDBNull(5) ? null : reader.GetString(5),
                ApiKey = reader.IsDBNull(6) ? null : reader.GetString(6),
                ForceTrusted = !reader.IsDBNull(7) && reader.GetBoolean(7),
            });
        }
        // All partners are buffered and the reader closed before the loop, because the loop runs
        // further queries and updates on the same connection.
        reader.Close();

        foreach (var partner in partners)
        {
            // These run before serialization so that the collections they fill are part of the
            // JSON written below.
            AddPartnerIntegrations(partner, dbConnection);
            AddConfigurationAuthorizations(partner, dbConnection);
            AddTags(partner, dbConnection);

            using (var stream = new MemoryStream())
            {
                // Preserve emits $id/$ref metadata. Without it, the back reference from each
                // HttpPoll (and its endpoints) to the partner would form a cycle that
                // System.Text.Json rejects.
                JsonSerializer.Serialize(stream, partner, new JsonSerializerOptions()
                {
                    ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.Preserve,
                    Converters =
                    {
                        new ProtectedValueJsonConverter(),
                    },
                });

                // The serializer writes UTF-8 into the stream, so the bytes are decoded with the
                // same encoding.
                var partnerAsString = Encoding.UTF8.GetString(stream.ToArray());

                command.CommandText =
                    @"UPDATE Partners SET PublicKey = @p1 WHERE Id = @p2";
                // The command from the initial SELECT is reused for every update, so the previous
                // iteration's @p1 and @p2 must be removed before adding new ones.
                command.Parameters.Clear();

                var p_1 = command.CreateParameter();
                p_1.ParameterName = "@p1";
                p_1.Value = partnerAsString;
                command.Parameters.Add(p_1);

                var p_2 = command.CreateParameter();
                p_2.ParameterName = "@p2";
                p_2.Value = partner.Id;
                command.Parameters.Add(p_2);

                command.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Copies only the Tag column; the row Id and PartnerId are not carried over. Tags is replaced
    /// with a fresh list, so a partner with no rows ends up with an empty list rather than null.
    /// </summary>
    private static void AddTags(Elberix.Connector.Service.Core.Areas.Partner.Model.Partner target, IDbConnection connection)
    {
        using var command = connection.CreateCommand();
        command.CommandText =
                    @"SELECT [Id]
    ,[Tag]
    ,[PartnerId]
FROM [PartnerTag]
WHERE [PartnerId] = @p1";

        var p_1 = command.CreateParameter();
        p_1.ParameterName = "@p1";
        p_1.Value = target.Id;
        command.Parameters.Add(p_1);

        target.Tags = new List<PartnerTag>();
        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            target.Tags.Add(new()
            {
                Tag = reader.GetString(1),
            });
        }
        reader.Close();
    }

    /// <summary>
    /// Keeps UsageAllowed and ConfigurationId from each row and drops the row Id. The list is
    /// replaced, so the result is empty when no rows match.
    /// </summary>
    private static void AddConfigurationAuthorizations(Model.Partner target, IDbConnection connection)
    {
        using var command = connection.CreateCommand();
        command.CommandText =
                    @"SELECT [Id]
    ,[UsageAllowed]
    ,[ConfigurationId]
    ,[PartnerId]
FROM [PartnerConfigurationAuthorization]
WHERE [PartnerId] = @p1";

        var p_1 = command.CreateParameter();
        p_1.ParameterName = "@p1";
        p_1.Value = target.Id;
        command.Parameters.Add(p_1);

        target.ConfigurationAuthorizations = new List<ConfigurationAuthorization>();
        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            target!.ConfigurationAuthorizations.Add(new()
            {
                UsageAllowed = reader.GetBoolean(1),
                ConfigurationId = reader.GetGuid(2),
            });
        }
        reader.Close();
    }

    /// <summary>
    /// Integration rows are mapped by discriminator prefix. Rows starting with neither "HttpApi"
    /// nor "HttpPoll" are skipped. Each result is appended to target.IntegrationTypes, which is
    /// added to rather than replaced.
    /// </summary>
    private static void AddPartnerIntegrations(Model.Partner target, IDbConnection connection)
    {
        using var command = connection.CreateCommand();
        command.CommandText =
                    @"SELECT [Id]
    ,[Enabled]
    ,[Discriminator]
    ,[RegistrationUrl]
FROM [PartnerIntegration]
WHERE [PartnerId] = @p1";

        var p_1 = command.CreateParameter();
        p_1.ParameterName = "@p1";
        p_1.Value = target.Id;
        command.Parameters.Add(p_1);

        using var reader = command.ExecuteReader();

        // The row id is kept alongside each object because the child tables are keyed by it and
        // the new objects carry no id of their own.
        var integrations = new List<Tuple<Guid, PartnerIntegration>>();

        while (reader.Read())
        {
            var integrationId = reader.GetGuid(0);
            var discriminator = reader.GetString(2);

            if (discriminator.StartsWith("HttpApi"))
            {
                // Unlike HttpPoll, HttpApi gets no Partner reference here.
                var api = new Model.HttpApi()
                {
                    Enabled = reader.GetBoolean(1),
                };

                integrations.Add(new(integrationId, api));
            }
            if (discriminator.StartsWith("HttpPoll"))
            {
                // Partner is set here because AddHttpEndpoints later passes it into each endpoint.
                // RegistrationUrl is read without a null check.
                var poll = new Model.HttpPoll()
                {
                    Partner = target,
                    Enabled = reader.GetBoolean(1),
                    RegistrationUrl = reader.GetString(3),
                };

                integrations.Add(new(integrationId, poll));
            }
        }

        // Closing before the loop frees the shared connection for the child queries each
        // integration needs.
        reader.Close();

        foreach (var integration in integrations)
        {
            if (integration.Item2 is HttpApi api)
            {
                AddBaseUris(api, connection, integration.Item1);
                AddAuthorizations(api, connection, integration.Item1);

                target.IntegrationTypes.Add(api);
            }

            if (integration.Item2 is HttpPoll poll)
            {
                AddHttpEndpoints(poll, connection, integration.Item1);
                AddAuthorizations(poll, connection, integration.Item1);

                target.IntegrationTypes.Add(poll);
            }
        }
    }

    /// <summary>
    /// Base URIs are linked through HttpApiId, which holds the integration row id passed in. Only
    /// Enabled and Uri are copied.
    /// </summary>
    private static void AddBaseUris(HttpApi target, IDbConnection connection, Guid integrationId)
    {
        using var command = connection.CreateCommand();
        command.CommandText =
                    @"SELECT [Id]
,[Enabled]
,[Uri]
,[HttpApiId]
FROM [HttpBaseUri]
WHERE [HttpApiId] = @p1";

        var p_1 = command.CreateParameter();
        p_1.ParameterName = "@p1";
        p_1.Value = integrationId;
        command.Parameters.Add(p_1);

        using var reader = command.ExecuteReader();

        target.BaseUris = new List<HttpBaseUri>();

        while (reader.Read())
        {
            target.BaseUris.Add(new HttpBaseUri()
            {
                Enabled = reader.GetBoolean(1),
                Uri = reader.GetString(2),
            });
        }

        reader.Close();
    }

    /// <summary>
    /// Endpoints are linked through HttpPollId. Each endpoint is built with the poll's Partner, URL
    /// and kind.
    /// </summary>
    private static void AddHttpEndpoints(HttpPoll target, IDbConnection connection, Guid integrationId)
    {
        using var command = connection.CreateCommand();
        command.CommandText =
                    @"SELECT [Id]
,[Url]
     ,[PollTimeout]
     ,[EndpointKind]
     ,[HttpPollId]
FROM [HttpEndpoint]
WHERE [HttpPollId] = @p1";

        var p_1 = command.CreateParameter();
        p_1.ParameterName = "@p1";
        p_1.Value = integrationId;
        command.Parameters.Add(p_1);

        using var reader = command.ExecuteReader();

        target.Endpoints = new List<HttpEndpoint>();

        while (reader.Read())
        {
            // EndpointKind is a plain int cast, so an unknown number yields an undefined enum
            // value rather than an error. PollTimeout is parsed from the column's text form; for
            // example "00:00:30" becomes 30 seconds.
            target.Endpoints.Add(new(target.Partner, reader.GetString(1), (EndpointKind)reader.GetInt32(3))
            {
                PollTimeout = TimeSpan.Parse(reader[2].ToString()),
            });
        }

        reader.Close();
    }

    /// <summary>
    /// Each row is matched by exact discriminator to one of four authorization kinds; rows with any
    /// other discriminator are skipped. The list is replaced, so it is empty when nothing matches.
    /// </summary>
    private static void AddAuthorizations(PartnerIntegration target, IDbConnection connection, Guid integrationId)
    {
        using var command = connection.CreateCommand();
        command.CommandText =
                    @"SELECT  [Id]
    ,[PartnerToService]
    ,[ServiceToPartner]
    ,[IntegrationTypeId]
    ,[Discriminator]
    ,[KeyName]
    ,[Location]
    ,[Key]
    ,[Token]
    ,[User]
    ,[Password]
    ,[Domain]
FROM [PartnerAuthorization]

WHERE [IntegrationTypeId] = @p1";

        var p_1 = command.CreateParameter();
        p_1.ParameterName = "@p1";
        p_1.Value = integrationId;
        command.Parameters.Add(p_1);

        using var reader = command.ExecuteReader();

        target.Authorizations = new();
        while (reader.Read())
        {
            var discriminator = reader.GetString(4);

            if (discriminator == "ApiKeyAuthorization")
            {
                var auth = new ApiKeyAuthorization()
                {
                    PartnerToService = reader.GetBoolean(1),
                    ServiceToPartner = reader.GetBoolean(2),
                    KeyName = reader.IsDBNull(5) ? null : reader.GetString(5),
                    Key = reader.IsDBNull(7) ? null : reader.GetString(7),
                    Location = reader[6].ToString() == "2" ? ApiKeyLocation.HttpHeader : ApiKeyLocation.HttpQueryParameter,
                };

                target.Authorizations.Add(auth);
            }

            if (discriminator == "UsernameAuthorization")
            {
                var auth = new UsernameAuthorization()
                {
                    PartnerToService = reader.GetBoolean(1),
                    ServiceToPartner = reader.GetBoolean(2),
                    User = reader.IsDBNull(9) ? null : reader.GetString(9),
                    Password = reader.IsDBNull(10) ? null : reader.GetString(10),
                    Domain = reader.IsDBNull(11) ? null : reader.GetString(11),
                };

                target.Authorizations.Add(auth);
            }

            if (discriminator == "Implicit")
            {
                // Implicit carries only the two direction flags; the credential columns are not
                // read.
                var auth = new Implicit()
                {
                    PartnerToService = reader.GetBoolean(1),
                    ServiceToPartner = reader.GetBoolean(2),
                };

                target.Authorizations.Add(auth);
            }

            if (discriminator == "TokenAuthorization")
            {
                // Token is read without a null check, unlike the credential columns of the other
                // kinds.
                var auth = new TokenAuthorization()
                {
                    PartnerToService = reader.GetBoolean(1),
                    ServiceToPartner = reader.GetBoolean(2),
                    Token = reader.GetString(8),
                };

                target.Authorizations.Add(auth);
            }
        }

        reader.Close();
    }
}
