/*
 * Database entity for a workflow, keyed by Id, holding its name, version number and source
 * partner.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Elberix.Connector.Service.Core.Areas.Workflows.DBModel;

public class Workflow
{
  [Key]
  public Guid Id { get; set; }
  public string Name { get; set; }
  public int Version { get; set; }
  public Guid SourcePartnerId { get; set; }
}
