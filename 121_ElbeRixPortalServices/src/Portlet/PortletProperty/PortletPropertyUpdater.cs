/*
 * Brings a tracked portlet entity in line with a DTO without saving it. Scalar fields are copied
 * first. Commands and senders are then matched by id: those missing from the DTO are removed and
 * new ones are added. Queries and properties are also updated in place when they match. Workflows
 * are cleared and rebuilt. Persisting the changes is left to the caller's commit.
 */
using System;
using System.Linq;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Enums;
using ElbeRix.Portal.DTO;

namespace ElbeRix.Portal.Services.Portlet.PortletProperty
{
    public class PortletPropertyUpdater : IPortletPropertyUpdater
    {
        public void Update(DAL.Entities.Portal.Portlet portlet, PortletDto portletDto)
        {
            portlet.Title = portletDto.Title;
            portlet.InternalName = portletDto.InternalName;

            portlet.Content = portletDto.Content;
            portlet.Configuration = portletDto.Configuration;
            portlet.OrderId = portletDto.OrderId;
            // Enum.Parse is case-sensitive and throws ArgumentException when the text names no
            // DataSourceType member, and ArgumentNullException when it is null.
            portlet.DataSourceType = (DataSourceType)Enum.Parse(typeof(DataSourceType), portletDto.DataSourceType);

            // Commands
            foreach (var portletCommand in portlet.Commands.Where(portletCommand => portletDto.Commands.Count(x => x.CommandId == portletCommand.CommandId) == 0).ToList())
            {
                portlet.Commands.Remove(portletCommand);
            }

            foreach (var portletCommandDto in portletDto.Commands)
            {
                if (portlet.Commands.FirstOrDefault(x => x.CommandId == portletCommandDto.CommandId) == null)
                {
                    portlet.Commands.Add(new PortletCommand { CommandId = portletCommandDto.CommandId });
                }
            }

            // Senders
            foreach (var sender in portlet.Senders.Where(sender => portletDto.Senders.Count(x => x.SenderId == sender.SenderId) == 0).ToList())
            {
                portlet.Senders.Remove(sender);
            }

            foreach (var senderDto in portletDto.Senders)
            {
                if (portlet.Senders.FirstOrDefault(x => x.SenderId == senderDto.SenderId) == null)
                {
                    portlet.Senders.Add(new PortletSender { SenderId = senderDto.SenderId });
                }
            }

            // Queries
            foreach (var q in portlet.Queries.Where(q => portletDto.Queries.Count(x => x.Id == q.Id) == 0).ToList())
            {
                portlet.Queries.Remove(q);
            }

            foreach (var queryDto in portletDto.Queries)
            {
                // An existing query keeps its entity and has Value and ConnectorName overwritten.
                var query = portlet.Queries.FirstOrDefault(x => x.Id == queryDto.Id);
                if (query != null)
                {
                    query.Value = queryDto.Value;
                    query.ConnectorName = queryDto.ConnectorName;
                }
                else
                {
                    var newQuery = new DAL.Entities.Portal.Query { Value = queryDto.Value, ConnectorName = queryDto.ConnectorName };
                    // New queries get the DTO's Id through Query.Reveal.SetId, so the id used for
                    // matching here carries over to the new entity.
                    DAL.Entities.Portal.Query.Reveal.SetId(newQuery, queryDto.Id);
                    portlet.Queries.Add(newQuery);
                }
            }

            // Workflow
            foreach (var workflow in portlet.Workflows.ToList())
            {
                portlet.Workflows.Remove(workflow);
            }

            foreach (var workflowDto in portletDto.Workflows)
            {
                portlet.Workflows.Add(new DAL.Entities.Portal.Workflow
                                      {
                                          WorkflowId = workflowDto.WorkflowId,
                                          OutputVariable = workflowDto.OutputVariable,
                                          Name = workflowDto.Name
                                      });
            }

            // Properties
            foreach (var q in portlet.Properties.Where(q => portletDto.Properties.Count(x => x.PropertyKey == q.PropertyKey) == 0).ToList())
            {
                portlet.Properties.Remove(q);
            }

            foreach (var propertyDto in portletDto.Properties)
            {
                var portletProperty = portlet.Properties.FirstOrDefault(x => x.PropertyKey == propertyDto.PropertyKey);
                if (portletProperty != null)
                {
                    portletProperty.PropertyValue = propertyDto.PropertyValue;
                }
                else
                {
                    portlet.Properties.Add(new DAL.Entities.Portal.PortletProperty { PropertyKey = propertyDto.PropertyKey, PropertyValue = propertyDto.PropertyValue });
                }
            }
        }
    }
}
