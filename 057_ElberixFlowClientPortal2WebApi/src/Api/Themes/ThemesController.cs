/*
 * Exposes portal themes over HTTP under api/themes, handing each request to the themes service and
 * returning its result. Every action except fetching a single theme by name carries NcAuthorize.
 * That single-theme read is the only action that reshapes data: it takes the stored theme, whose
 * color and font fields are strings, and turns each one into a typed object through the JSON
 * converter.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.Dto.Settings;
using Elberix.Flow.Client.Portal2.Dto.Themes;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services.Themes;
using Elberix.Flow.Client.Portal2.Web.Api.Filters;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using Elberix.Flow.Client.Portal2.Web.Api.Models.Themes;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Themes;

[Route("api/themes")]
public class ThemesController : BaseController
{
    private readonly IThemesService themesService;
    private readonly INcJsonConverter converter;

    public ThemesController(IHeaders headers, IHeadersReader headersReader, IThemesService themesService, INcJsonConverter converter)
        : base(headers, headersReader)
    {
        // A null dependency fails here, when the controller is created, rather than on first use.
        this.themesService = themesService ?? throw new ArgumentNullException(nameof(themesService));
        this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
    }

    [HttpGet]
    [NcAuthorize]
    public IEnumerable<BasePortalTheme> Get()
    {
        return themesService.Get();
    }

    [HttpGet("{name}")]
    public BasePortalTheme Get(string name)
    {
        // Id, Name and IsBase are copied as they are, while each of the seven style fields is
        // deserialized from its stored string: the two main colors as ExtendedColor, the three
        // text settings as FontColor and the two backgrounds as ThemeColor.
        var theme = themesService.GetThemeByName(name);
        return new BasePortalTheme
        {
            Id = theme.Id,
            Name = theme.Name,
            IsBase = theme.IsBase,
            PrimaryColor = converter.DeserializeObject<ExtendedColor>(theme.PrimaryColor),
            SecondaryColor = converter.DeserializeObject<ExtendedColor>(theme.SecondaryColor),
            Text = converter.DeserializeObject<FontColor>(theme.Text),
            PrimaryText = converter.DeserializeObject<FontColor>(theme.PrimaryText),
            SecondaryText = converter.DeserializeObject<FontColor>(theme.SecondaryText),
            Background = converter.DeserializeObject<ThemeColor>(theme.Background),
            DashboardBackground = converter.DeserializeObject<ThemeColor>(theme.DashboardBackground)
        };
    }

    [HttpPut]
    [NcAuthorize]
    public void Put([FromBody] BasePortalTheme theme)
    {
        themesService.Update(theme);
    }

    [HttpPost]
    [NcAuthorize]
    public void Post([FromBody] BasePortalTheme theme)
    {
        themesService.Add(theme);
    }

    [HttpDelete("{name}")]
    [NcAuthorize]
    public ActionResult Delete(string name)
    {
        // Any exception from the delete, whatever its type, becomes a 400 response that carries
        // only the exception message; success returns an empty 200.
        try
        {
            themesService.Delete(name);
            return Ok();
        }
        catch (Exception e)
        {
            return BadRequest(e.Message);
        }
    }

    [HttpPost("export")]
    [NcAuthorize]

    public string ExportTheme([FromBody] ThemeExportDto exportDto)
    {
        return themesService.Export(exportDto.SelectedTheme);
    }

    [HttpPost("import")]
    [NcAuthorize]
    public BasePortalTheme ImportTheme([FromBody] ThemeImportDto importThemeDto)
    {
        // Only the Content of the uploaded file reaches the service, and the theme it builds from
        // that content is returned.
        return themesService.Import(importThemeDto.FileInput.Content);
    }
}
