/*
 * Admin-only endpoint that turns a NewPartner request body into a Partner model and stores it
 * through the partner repository. It rejects a request whose Id already exists, then one without a
 * Name. It copies the tags and builds the HTTP API integration, with one authorization entry per
 * supplied credential and direction, and the HTTP poll integration. Once the repository reports
 * stored rows, it answers 201 Created with a location and the request body, including the assigned
 * Id; otherwise it answers a bare 200.
 */
using System;
using System.Linq;
using System.Net.Mime;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Partner.API.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Repositories;
using PartnerTag = Elberix.Connector.Service.Core.Areas.Partner.Model.PartnerTag;
using ApiKeyLocation = Elberix.Connector.Service.Core.Areas.Partner.Model.ApiKeyLocation;
using UsernameAuthorization = Elberix.Connector.Service.Core.Areas.Partner.Model.UsernameAuthorization;
using ApiKeyAuthorization = Elberix.Connector.Service.Core.Areas.Partner.Model.ApiKeyAuthorization;

namespace Elberix.Connector.Service.Core.Areas.Partner.API.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "BasicAuthenticationHandler", Policy = "IsAdmin")]
    public class PartnerController : ControllerBase
    {
        private readonly IPartnerRepository partnerRepository;
        /// <summary>
        /// Used only for its GuidService, which supplies a new Id when the request gives none.
        /// </summary>
        private readonly IEnvironmentService environmentService;

        public PartnerController(IPartnerRepository partnerRepository, IEnvironmentService environmentService)
        {
            this.partnerRepository = partnerRepository;
            this.environmentService = environmentService;
        }

        [HttpPost]
        [Produces(MediaTypeNames.Application.Json)]
        public async Task<IActionResult> AddPartner([FromBody] NewPartner partnerCreationModel, CancellationToken cancellationToken)
        {
            // An Id of Guid.Empty counts as no Id: it skips the duplicate check and, like a null
            // Id, is given a new Guid below, so an empty Id never reaches the repository.
            Guid? givenId = partnerCreationModel.Id == Guid.Empty ? null : partnerCreationModel.Id;
            if (givenId is { } partnerId)
            {
                var existingPartner = await partnerRepository.GetByIdAsync(partnerId, CancellationToken.None);
                if (existingPartner != null) return BadRequest("Partner with given Id already exists");
            }

            // Runs after the duplicate check, so a body with both an existing Id and a blank Name
            // gets the duplicate message; a whitespace-only Name counts as missing.
            if (string.IsNullOrWhiteSpace(partnerCreationModel.Name)) return BadRequest("Required field 'Name' missing");

            // IntegrationTypes starts empty so the sections below can add to it, leaving the
            // partner with zero, one or two integrations depending on which request sections are
            // present.
            var newPartner = new Partner.Model.Partner()
            {
                IntegrationTypes = [],
                Id = givenId ?? environmentService.GuidService.NewGuid(),
                Name = partnerCreationModel.Name,
                Version = partnerCreationModel.Version
            };
            
            // When PartnerTags is null, Tags keeps the model's default; otherwise each tag is
            // copied by its Tag value alone.
            if (partnerCreationModel.PartnerTags != null)
            {
                newPartner.Tags = partnerCreationModel.PartnerTags.Select(pt => new PartnerTag
                {
                    Tag = pt.Tag
                }).ToList();
            }

            if (partnerCreationModel.HttpApiIntegration != null)
            {
                // Authorizations starts empty and gets one entry per supplied credential, with the
                // ServiceToPartner and PartnerToService flags recording the direction.
                var httpApi = new HttpApi
                {
                    Enabled = partnerCreationModel.HttpApiIntegration.Enabled,
                    Authorizations = []
                };

                // Username and API key credentials are each optional and may both be given, so one
                // direction adds zero, one or two entries, and the two directions together add up
                // to four.
                if (partnerCreationModel.HttpApiIntegration.ServiceToPartnerAuthentication != null)
                {
                    if (partnerCreationModel.HttpApiIntegration.ServiceToPartnerAuthentication
                            .UsernameAuthorization != null)
                    {
                        httpApi.Authorizations.Add(new UsernameAuthorization
                        {
                            ServiceToPartner = true,
                            PartnerToService = false,
                            Password = partnerCreationModel.HttpApiIntegration.ServiceToPartnerAuthentication
                                .UsernameAuthorization.Password,
                            User = partnerCreationModel.HttpApiIntegration.ServiceToPartnerAuthentication
                                .UsernameAuthorization.User
                        });
                    }

                    if (partnerCreationModel.HttpApiIntegration.ServiceToPartnerAuthentication.ApiKeyAuthorization !=
                        null)
                    {
                        // Only HttpHeader maps to HttpHeader; every other request location value
                        // becomes HttpQueryParameter.
                        httpApi.Authorizations.Add(new ApiKeyAuthorization()
                        {
                            ServiceToPartner = true,
                            PartnerToService = false,
                            Key = partnerCreationModel.HttpApiIntegration.ServiceToPartnerAuthentication
                                .ApiKeyAuthorization.Key,
                            KeyName = partnerCreationModel.HttpApiIntegration.ServiceToPartnerAuthentication
                                .ApiKeyAuthorization.KeyName,
                            Location = partnerCreationModel.HttpApiIntegration.ServiceToPartnerAuthentication
                                           .ApiKeyAuthorization.Location == API.Model.ApiKeyLocation.HttpHeader
                                ? ApiKeyLocation.HttpHeader :  ApiKeyLocation.HttpQueryParameter 
                        });
                    }
                }

                // Mirrors the service-to-partner block with the direction flags reversed.
                if (partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication != null)
                {
                    if (partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication.UsernameAuthorization !=
                        null)
                    {
                        httpApi.Authorizations.Add(new UsernameAuthorization
                        {
                            ServiceToPartner = false,
                            PartnerToService = true,
                            Password = partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication
                                .UsernameAuthorization!.Password,
                            User = partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication
                                .UsernameAuthorization!.User
                        });
                    }

                    if (partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication.ApiKeyAuthorization !=
                        null)
                    {
                        httpApi.Authorizations.Add(new ApiKeyAuthorization()
                        {
                            ServiceToPartner = false,
                            PartnerToService = true,
                            Key = partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication
                                .ApiKeyAuthorization.Key,
                            KeyName = partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication
                                .ApiKeyAuthorization.KeyName,
                            Location = partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication
                                           .ApiKeyAuthorization.Location == API.Model.ApiKeyLocation.HttpHeader
                                ? ApiKeyLocation.HttpHeader : ApiKeyLocation.HttpQueryParameter
                        });
                    }
                }

                // Added whenever the section is present, even when Enabled is false or no
                // credentials were supplied.
                newPartner.IntegrationTypes.Add(httpApi);
            }

            if (partnerCreationModel.HttpPollIntegration != null)
            {
                // Always carries exactly one username authorization, marked service-to-partner,
                // built from Username and Password whether or not they are set;
                // RegistrationEndpoint is stored as RegistrationUrl.
                newPartner.IntegrationTypes.Add(new HttpPoll
                {
                    Enabled = partnerCreationModel.HttpPollIntegration.Enabled,
                    RegistrationUrl = partnerCreationModel.HttpPollIntegration.RegistrationEndpoint,
                    Authorizations =
                    [
                        new UsernameAuthorization
                        {
                            User = partnerCreationModel.HttpPollIntegration.Username,
                            Password = partnerCreationModel.HttpPollIntegration.Password,
                            ServiceToPartner = true,
                            PartnerToService = false
                        }
                    ]
                });
            }

            // The result is read as a count: above zero means the partner was stored.
            var partnerCreationResult = await partnerRepository.AddAsync(newPartner, cancellationToken);
            
            // Built from the current request's scheme, host and path, with "/" and the new Id
            // appended, so it points below the route this POST arrived on.
            var location = Request.Scheme + "://" + Request.Host.Value + Request.Path.Value + "/" +
                newPartner.Id.ToString();
            if (partnerCreationResult > 0)
            {
                // Writes the final Id back into the request model, so the 201 body shows the
                // generated Id when the caller sent none or Guid.Empty.
                partnerCreationModel.Id = newPartner.Id;
                return Created(location, partnerCreationModel);
            }

            // A result of zero or less yields a 200 with no body and no location.
            return Ok();
        }
    }
}
