/*
 * Returns the series types as JSON. Each SerieTypeEnum member becomes a SerieTypeModel with its
 * integer value as Id and its Description text as Name. For example, SoftLine gives Id 2 and Name
 * "Soft Line". The list is built on first access and then cached in a field for the life of this
 * controller instance.
 */
using ElbeRix.Portal.PortletPlugin.Chart.Models;
using ElbeRix.Portal.PortletPlugin.Filters;
using System;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Script.Serialization;

namespace ElbeRix.Portal.PortletPlugin.Chart.Controllers
{
    [PortalSessionActionFilter]
    public class GetSerieTypesController : BaseApiController
    {
        private List<SerieTypeModel> serieTypes;

        private List<SerieTypeModel> SerieTypes
        {
            get
            {
                if (serieTypes == null)
                {
                    serieTypes = new List<SerieTypeModel>();
                    // Enum.GetValues returns the members ordered by value, so the output order is
                    // 0, 1, 2.
                    foreach (int type in Enum.GetValues(typeof (SerieTypeEnum)))
                    {
                        serieTypes.Add(new SerieTypeModel
                        {
                            Id = type,
                            Name = ((SerieTypeEnum) type).GetDescription(),
                        });
                    }
                }
                return serieTypes;
            }
        }

        public string Get()
        {
            var serializer = new JavaScriptSerializer();
            string typesString = serializer.Serialize(SerieTypes);

            return typesString;
        }
    }
}
