using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.DataProtection;
using Elberix.Connector.Service.Core.Areas.Configuration.Util;
using Elberix.Connector.Service.Core.Areas.Partner.Model;

namespace Elberix.Connector.Service.Core.Areas.Partner.DBModel
{
    static class ModelConvert
    {
        /// <summary>
        /// Id is copied only when a new entity is created, so an existing entity keeps its Id. Name
        /// and Version go to their columns. The whole partner, including them, goes to
        /// SerializedConfiguration, with protected values passed through the protector.
        /// </summary>
        public static Partner FromDto(IPartner partner, IDataProtector protector, Partner existing = null)
        {
            // Create a new from dto, if one does not already exist
            existing ??= new Partner {Id = partner.Id};

            // Update entity fields
            existing.Name = partner.Name;
            existing.Version = partner.Version;

            using var ms = new MemoryStream();
            // Preserve writes $id and $ref markers, so the HttpPoll.Partner back-reference does
            // not loop. ToDto must read with the same converter and reference handling.
            System.Text.Json.JsonSerializer.Serialize(ms, partner, new System.Text.Json.JsonSerializerOptions
            {
                Converters = {new ProtectedValueJsonConverter(protector) },
                // Serializing interface with JsonConverter here because there is no other way.
                ReferenceHandler = ReferenceHandler.Preserve,
                // Computed members (HttpPoll, RegistrationEndpoint...) are left out: ToDto cannot
                // set them, so the $ids they would carry could not be resolved when reading back.
                IgnoreReadOnlyProperties = true
            });
            existing.SerializedConfiguration = System.Text.Encoding.UTF8.GetString(ms.ToArray());

            return existing;
        }

        /// <summary>
        /// Any exception while reading SerializedConfiguration yields null, so callers must skip
        /// null partners. Otherwise Name, Id and Version from the columns win over the copies in
        /// the JSON.
        /// </summary>
        public static Model.Partner ToDto(this Partner partner, IDataProtector protector)
        {
            try
            {
                // Deserialize configuration found in db
                var dto = System.Text.Json.JsonSerializer.Deserialize<Model.Partner>(partner.SerializedConfiguration, new JsonSerializerOptions
                {
                    Converters = {new ProtectedValueJsonConverter(protector)},
                    // Serializing interface with JsonConverter here because there is no other way.
                    ReferenceHandler = ReferenceHandler.Preserve
                });

                // Ensure top level fields are overriden by those state in the entity
                dto.Name = partner.Name;
                dto.Id = partner.Id;
                dto.Version = partner.Version;

                return dto;
            }
            catch
            {
                // If we can't deserialize the partner it will not be loaded.
                return default;
            }
        }
    }
}
