/*
 * Checks a REST connector project for configuration problems and collects each one as a message
 * paired with a list of resolving options that the UI can offer. ValidateProject walks every
 * operation from GetAllOperations, testing parameter default values, duplicate names, body and
 * form-data rules, content types, outputs, constant and computed parameters. It then checks
 * project-level operations, containers, models and enumerations for duplicates. Each option wraps
 * a lambda that either navigates the editor through ProjectUiEditor.NavigateTo or edits the
 * project in place and then calls ProjectUiEditor.SaveProject. Validation itself changes nothing;
 * edits happen only when a caller invokes an option's action.
 */
using ElneRio.ProjectTool.ModelForms.Forms;
using Microsoft.Win32;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.Extensions.dotnet;
using ElbeRix.Flow.Engine.System.Commands;
using ElbeRix.Flow.Engine.System.Commands.Configuration;
using ElbeRix.Flow.Extensibility;
using ElbeRix.Flow.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    public partial class DefineOperations : Form
    {
        /// <summary>
        /// Returns an empty list when no problem is found. Entries are appended in a fixed order:
        /// the per-operation checks first, in the order below, then the project-wide duplicate
        /// checks. The second tuple item is null for the duplicate operation, container, model and
        /// enumeration entries, so consumers must handle a missing options list.
        /// </summary>
        private List<Tuple<string, List<ResolvingOption>>> ValidateProject(
            ConnectorProject project)
        {
            var retList = new List<Tuple<string, List<ResolvingOption>>>();

            //Validations for Operation
            foreach (var operation in project.GetAllOperations())
            {
                // Declared inside the operation loop so the navigate lambda below captures this
                // operation's parameter and not one from another operation. Across the three loops
                // that follow, a later invalid parameter overwrites an earlier one, so at most one
                // default-value issue is reported per operation, naming the last invalid parameter
                // found (boolean checks run after number checks, which run after integer checks).
                var defaultValueIssueMessage = string.Empty;
                Parameter defaultValueIssueParameter = null;
                // Integer defaults are parsed as int when the .NET type name starts with "int",
                // otherwise as long; for example "3000000000" fails for an int-typed parameter but
                // passes for a long one. Parameters with a blank default are skipped.
                foreach (var param in operation.Input.AllParameters.Where(p => p.ParameterType == ParameterType.Integer && !string.IsNullOrWhiteSpace(p.DefaultValue) &&
                                        !((p.GetDotNetTypeName().StartsWith("int") ? int.TryParse(p.DefaultValue, out _) : long.TryParse(p.DefaultValue, out _)))))
                {
                    defaultValueIssueMessage = $"Invalid default value for parameter '{param.Name}' in operation '{operation.FullName}'";
                    defaultValueIssueParameter = param;
                }
                // Number defaults use float parsing when the type name starts with "float", else
                // double; both TryParse overloads use the current culture, so the accepted decimal
                // separator depends on the machine's settings.
                foreach (var param in operation.Input.AllParameters.Where(p => p.ParameterType == ParameterType.Number && !string.IsNullOrWhiteSpace(p.DefaultValue) &&
                                        !((p.GetDotNetTypeName().StartsWith("float") ? float.TryParse(p.DefaultValue, out _) : double.TryParse(p.DefaultValue, out _)))))
                {
                    defaultValueIssueMessage = $"Invalid default value for parameter '{param.Name}' in operation '{operation.FullName}'";
                    defaultValueIssueParameter = param;
                }
                // bool.TryParse accepts only "True" or "False" in any letter case, ignoring
                // surrounding whitespace, so values such as "1" or "yes" are reported.
                foreach (var param in operation.Input.AllParameters.Where(p => p.ParameterType == ParameterType.Boolean && !string.IsNullOrWhiteSpace(p.DefaultValue) &&
                                        !(bool.TryParse(p.DefaultValue, out _))))
                {
                    defaultValueIssueMessage = $"Invalid default value for parameter '{param.Name}' in operation '{operation.FullName}'";
                    defaultValueIssueParameter = param;
                }

                // Only one entry, with a single navigation option flagged as locate-problem, is
                // added per operation.
                if (!string.IsNullOrWhiteSpace(defaultValueIssueMessage))
                {
                    retList.Add(new Tuple<string, List<ResolvingOption>>(defaultValueIssueMessage, new List<ResolvingOption>
                    {
                        new ResolvingOption("Navigate to the parameter", () =>
                        {
                            ProjectUiEditor.NavigateTo(project, defaultValueIssueParameter);
                        }) { IsLocateProblemAction = true }
                    }));
                }

                // The count-versus-distinct comparison over all parameter names gates the grouping
                // below; query duplicates and non-query duplicates are then reported separately.
                if (operation.Input.AllParameters.Count != operation.Input.AllParameters.Select(p => p.Name).Distinct().Count())
                {
                    // Each query parameter name appearing more than once gets its own entry and
                    // its own merge option.
                    var duplicatedQueryParams = operation.Input.QueryParameters
                        .GroupBy(parameter => parameter.Name)
                        .Where(grouping => grouping.Count() > 1)
                        .Select(grouping => grouping.Key)
                        .ToList();

                    if (duplicatedQueryParams.Any())
                    {
                        foreach (string qpName in duplicatedQueryParams)
                        {
                            retList.Add(new Tuple<string, List<ResolvingOption>>($"Query parameter '{qpName}' is defined multiple times.", new List<ResolvingOption>
                            {
                                new ResolvingOption("Navigate to the parameters",
                                    () => ProjectUiEditor.NavigateTo(project, operation)) { IsLocateProblemAction = true },
                                new ResolvingOption("Convert them into an array (with format multi)", () =>
                                {
                                    // Matches are copied with ToList before removal so the
                                    // collection is not modified while it is being enumerated.
                                    // Name comparison here is ordinal and case-sensitive, the same
                                    // as the GroupBy that found the duplicates.
                                    foreach (var parameter in operation.Input.QueryParameters.Where(p => p.Name.Equals(qpName)).ToList())
                                    {
                                        operation.Input.QueryParameters.Remove(parameter);
                                    }

                                    // The replacement is a single required array parameter with
                                    // format multi; its GeneratedCodeName is "param" followed by a
                                    // Guid with hyphens removed, 32 hexadecimal digits, so it will
                                    // not collide with other generated names in practice.
                                    operation.Input.QueryParameters.Add(new QueryParameter
                                    {
                                        Name = qpName,
                                        ParameterKind = ParameterKind.Query,
                                        IsArray = true,
                                        Format = "multi",
                                        Description = $"An array of values for the parameter '{qpName}'",
                                        Required = true,
                                        Type = "array",
                                        GeneratedCodeName = "param" + Guid.NewGuid().ToString().Replace("-", "")
                                    });

                                    // Persists the project right after the merge so the edit is
                                    // stored without a separate save step.
                                    ProjectUiEditor.SaveProject(project);
                                })
                            }));
                        }
                    }

                    // Non-query parameters are grouped by name on their own and, unlike query
                    // duplicates, produce one entry per operation with only a navigation option,
                    // since no automatic merge is offered for them.
                    if (operation.Input.AllParameters
                        .Where(p => !(p.ParameterKind == ParameterKind.Query))
                        .Select(parameter => parameter.Name)
                        .GroupBy(name => name)
                        .Where(grouping => grouping.Count() > 1)
                        .Select(grouping => grouping.Key)
                        .Any())
                    {
                        var message = $"Operation '{operation.FullName}' contains multiple parameters with the same name. Please make sure there are no duplicate parameter names.";
                        retList.Add(new Tuple<string, List<ResolvingOption>>(message, new List<ResolvingOption>
                        {
                            new ResolvingOption("Navigate to the parameters", () =>
                            {
                                ProjectUiEditor.NavigateTo(project, operation);
                            }) { IsLocateProblemAction = true }
                        }));
                    }
                }

                // More than one Body-kind parameter yields one entry per operation; zero or one
                // passes.
                var bodyParamsCount = operation.Input.AllParameters.Count(p => p.ParameterKind == ParameterKind.Body);
                if (bodyParamsCount > 1)
                {
                    var message = $"Operation '{operation.FullName}' contains multiple parameters of kind 'Body'. Only one is allowed";
                    retList.Add(new Tuple<string, List<ResolvingOption>>(message, new List<ResolvingOption>
                    {
                        new ResolvingOption("Navigate to the parameters", () =>
                        {
                            ProjectUiEditor.NavigateTo(project, operation);
                        }) { IsLocateProblemAction = true }
                    }));
                }

                // The Content-Type check applies only when a body is an object, or an array whose
                // innermost type is a model, and the content type is not marked as overridable;
                // any non-blank existing value is then accepted.
                if (operation.Input.BodyParameters.Any(
                        b => b.BodyParameterType == BodyParameterType.Object ||
                        (b.BodyParameterType == BodyParameterType.Array && b.Item.InnerMostTypeIsModel)) &&
                    !operation.EntityHeaders.ContentType.AllowOverride)
                {
                    if (string.IsNullOrWhiteSpace(operation.EntityHeaders.ContentType.Value))
                    {
                        var message = $"Operation '{operation.FullName}' contains parameters of kind 'Body' but has no Content-Type specified. Content-Type is set in 'Entity headers'.";
                        retList.Add(new Tuple<string, List<ResolvingOption>>(message, new List<ResolvingOption>
                        {
                            new ResolvingOption($"Set content-type to 'application/json'", () =>
                            {
                                // Each option sets the header value and saves right away.
                                operation.EntityHeaders.ContentType.Value = "application/json";
                                ProjectUiEditor.SaveProject(project);
                            }),
                            new ResolvingOption($"Set content-type to 'application/xml'", () =>
                            {
                                operation.EntityHeaders.ContentType.Value = "application/xml";
                                ProjectUiEditor.SaveProject(project);
                            }),
                        }));
                    }
                }

                // A body counts as missing its model when an object body has a null Model or
                // Model.None, or when an array body whose innermost type is a model has Model.None
                // on its item.
                if (operation.Input.BodyParameters.Any(
                    b => (b.BodyParameterType == BodyParameterType.Object && (b.Model == null || b.Model.Equals(Model.None))) ||
                    (b.BodyParameterType == BodyParameterType.Array && b.Item.InnerMostTypeIsModel && b.Item.Model.Equals(Model.None))))
                {
                    var message = $"Operation '{operation.FullName}' contains parameters of kind 'Body' of type 'Object', but has no 'Model' specified.  ";
                    retList.Add(new Tuple<string, List<ResolvingOption>>(message, new List<ResolvingOption>
                    {
                        new ResolvingOption("Navigate to the parameter", () =>
                        {
                            // The navigation target is recomputed with the same predicate when the
                            // option runs, so it is the first matching body parameter at that
                            // moment, or null if none still matches.
                            ProjectUiEditor.NavigateTo(project,
                                operation.Input.BodyParameters.FirstOrDefault(
                                    b => (b.BodyParameterType == BodyParameterType.Object && (b.Model == null || b.Model.Equals(Model.None))) ||
                                    (b.BodyParameterType == BodyParameterType.Array && b.Item.InnerMostTypeIsModel && b.Item.Model.Equals(Model.None))));
                        }) { IsLocateProblemAction = true }
                    }));
                }

                // FormData and Body kinds cannot be combined; having at least one of each gives
                // one entry.
                if (operation.Input.AllParameters.Any(p => p.ParameterKind == ParameterKind.FormData))
                {
                    if (operation.Input.AllParameters.Any(p => p.ParameterKind == ParameterKind.Body))
                    {
                        var message = $"Operation '{operation.FullName}' contains parameters of kind 'FormData' and 'Body'. Only one is allowed";
                        retList.Add(new Tuple<string, List<ResolvingOption>>(message, new List<ResolvingOption>
                        {
                            new ResolvingOption("Navigate to the parameters", () =>
                            {
                                ProjectUiEditor.NavigateTo(project, operation);
                            }) { IsLocateProblemAction = true }
                        }));
                    }
                }

                // Triggered by any File-typed parameter of any kind, or a Stream-typed parameter
                // of FormData kind. The content type must equal one of the two form values exactly
                // and case-sensitively, so a null or blank value, or one carrying extra parameters
                // such as a boundary, is reported.
                if (operation.Input.AllParameters.Any(p => ((p.ParameterKind == ParameterKind.FormData && p.ParameterType == ParameterType.Stream) || p.ParameterType == ParameterType.File)))
                {
                    if (operation.EntityHeaders.ContentType.Value != "application/x-www-form-urlencoded" && operation.EntityHeaders.ContentType.Value != "multipart/form-data")
                    {
                        var message = $"Operation '{operation.FullName}' contains FormData parameters but Content-Type is not 'application/x-www-form-urlencoded' nor 'multipart/form-data'.";
                        retList.Add(new Tuple<string, List<ResolvingOption>>(message, new List<ResolvingOption>()
                        {
                            new ResolvingOption($"Set content-type to 'application/x-www-form-urlencoded'", () =>
                            {
                                operation.EntityHeaders.ContentType.Value = "application/x-www-form-urlencoded";
                                ProjectUiEditor.SaveProject(project);
                            }),
                            new ResolvingOption($"Set content-type to 'multipart/form-data'", () =>
                            {
                                operation.EntityHeaders.ContentType.Value = "multipart/form-data";
                                ProjectUiEditor.SaveProject(project);
                            }),
                            new ResolvingOption("Navigate to the operation", () => ProjectUiEditor.NavigateTo(project, operation)) { IsLocateProblemAction = true }
                        }));
                    }
                }

                // Uses OfType<BodyParameter> to reach BodyParameterType; a Stream body requires
                // exactly "application/octet-stream", and the only option offered sets it, with no
                // navigation action.
                if (operation.Input.AllParameters.OfType<BodyParameter>().Any(p => p.BodyParameterType == BodyParameterType.Stream))
                {
                    if (operation.EntityHeaders.ContentType.Value != "application/octet-stream")
                    {
                        var message = $"Operation '{operation.FullName}' contains Body with type Stream but Content-Type is not 'application/octet-stream'.";
                        retList.Add(new Tuple<string, List<ResolvingOption>>(message, new List<ResolvingOption>()
                        {
                            new ResolvingOption($"Set content-type to 'application/octet-stream'", () =>
                            {
                                operation.EntityHeaders.ContentType.Value = "application/octet-stream";
                                ProjectUiEditor.SaveProject(project);
                            })
                        }));
                    }
                }

                // Output names use the same count-versus-distinct comparison; navigation targets
                // the operation's Output as a whole rather than a single output.
                if (operation.Output.OutputParameters.Count != operation.Output.OutputParameters.Select(p => p.Name).Distinct().Count())
                {
                    var message = $"Operation '{operation.FullName}' contains multiple outputs with the same name. Please make sure there are no duplicate output names.";
                    retList.Add(new Tuple<string, List<ResolvingOption>>(message, new List<ResolvingOption>
                    {
                        new ResolvingOption("Navigate to the outputs", () =>
                        {
                            ProjectUiEditor.NavigateTo(project, operation.Output);
                        }) { IsLocateProblemAction = true }
                    }));
                }

                // Each constant parameter whose default is null, empty or whitespace gets its own
                // entry, so one operation can contribute several.
                foreach (var parameter in operation.Input.AllParameters.Where(a => a.IsConstant && string.IsNullOrWhiteSpace(a.DefaultValue)))
                {
                    var message = $"Operation '{operation.FullName}' contains parameter '{parameter.Name}' which is set to have constant value, but it has no default value. Set a default value or set it to not constant.";
                    retList.Add(new Tuple<string, List<ResolvingOption>>(message, new List<ResolvingOption>
                    {
                        new ResolvingOption("Navigate to the parameter", () =>
                        {
                            ProjectUiEditor.NavigateTo(project, parameter);
                        }) { IsLocateProblemAction = true }
                    }));
                }

                // A Computed parameter is reported when it has no code object or its code is only
                // whitespace.
                foreach (var parameter in operation.Input.AllParameters.Where(a => a.ParameterType == ParameterType.Computed && (a.ComputedParameterCode == null || a.ComputedParameterCode.Code.Trim().Length == 0)))
                {
                    var message = $"Operation '{operation.FullName}' contains parameter '{parameter.Name}' which is set to be 'Computed', but it has no code defined. Define code or change type.";
                    retList.Add(new Tuple<string, List<ResolvingOption>>(message, new List<ResolvingOption>
                    {
                        new ResolvingOption("Navigate to the parameter", () =>
                        {
                            ProjectUiEditor.NavigateTo(project, parameter);
                        }) { IsLocateProblemAction = true }
                    }));
                }
            }

            // Validations for Api
            var duplicateOperations = project.Operations.GroupBy(m => m.Id).Where(g => g.Count() > 1).ToArray();
            // Project-wide checks start here. Operations in project.Operations sharing an Id are
            // reported once per Id with the count; for example three operations with Id "x" give
            // one entry saying it is defined 3 times. The null options list means no fix or
            // navigation is offered.
            if (duplicateOperations.Any())
            {
                foreach (var duplicate in duplicateOperations)
                {
                    var message = $"Operation '{duplicate.Key}' is defined {duplicate.Count()} times. Only once allowed.";
                    retList.Add(new Tuple<string, List<ResolvingOption>>(message, null));
                }
            }

            // Same rule for containers in project.Containers, grouped by Id.
            var duplicateContainers = project.Containers.GroupBy(m => m.Id).Where(g => g.Count() > 1).ToArray();
            if (duplicateContainers.Any())
            {
                foreach (var duplicate in duplicateContainers)
                {
                    var message = $"Container '{duplicate.Key}' is defined {duplicate.Count()} times. Only once allowed.";
                    retList.Add(new Tuple<string, List<ResolvingOption>>(message, null));
                }
            }

            // For each container from GetAllContainers, child operations are grouped by Id; a
            // container with any repeated Id is reported once, with navigation to that container.
            var containersWithDuplicateChildOperations = project.GetAllContainers().Where(c => c.Operations.GroupBy(m => m.Id).Any(g => g.Count() > 1)).ToArray();
            if (containersWithDuplicateChildOperations.Any())
            {
                foreach (var duplicate in containersWithDuplicateChildOperations)
                {
                    var message = $"Container '{duplicate.Name}' has multiple operations with same identifier";
                    retList.Add(new Tuple<string, List<ResolvingOption>>(message, new List<ResolvingOption>
                    {
                        new ResolvingOption("Navigate to the container", () =>
                        {
                            ProjectUiEditor.NavigateTo(project, duplicate);
                        }) { IsLocateProblemAction = true }
                    }));
                }
            }

            // Child containers are grouped by Name here, not by Id, so two children with the same
            // name but different Ids are still reported.
            var containersWithDuplicateChildContainers = project.GetAllContainers().Where(c => c.Containers.GroupBy(m => m.Name).Any(g => g.Count() > 1)).ToArray();
            if (containersWithDuplicateChildContainers.Any())
            {
                foreach (var duplicate in containersWithDuplicateChildContainers)
                {
                    var message = $"Container '{duplicate.Name}' has multiple containers with same identifier";
                    retList.Add(new Tuple<string, List<ResolvingOption>>(message, new List<ResolvingOption>
                    {
                        new ResolvingOption("Navigate to the container", () =>
                        {
                            ProjectUiEditor.NavigateTo(project, duplicate);
                        }) { IsLocateProblemAction = true }
                    }));
                }
            }

            // Models, and enumeration models below, are matched by Name with the default ordinal
            // string comparer, so names differing only in letter case are not counted as
            // duplicates.
            var duplicateModels = project.Models.GroupBy(m => m.Name).Where(g => g.Count() > 1).ToArray();
            if (duplicateModels.Any())
            {
                foreach (var duplicate in duplicateModels)
                {
                    var message = $"Model '{duplicate.Key}' is defined {duplicate.Count()} times. Only once allowed.";
                    retList.Add(new Tuple<string, List<ResolvingOption>>(message, null));
                }
            }

            var duplicateEnumModels = project.EnumModels.GroupBy(m => m.Name).Where(g => g.Count() > 1).ToArray();
            if (duplicateEnumModels.Any())
            {
                foreach (var duplicate in duplicateEnumModels)
                {
                    var message = $"Enumeration '{duplicate.Key}' is defined {duplicate.Count()} times. Only once allowed.";
                    retList.Add(new Tuple<string, List<ResolvingOption>>(message, null));
                }
            }

            // Walks each model's member tree depth-first through the local function; members of
            // type Class are descended into recursively, and a null or empty member list ends that
            // branch.
            foreach (var m in project.Models)
            {
                MapMembers(m.Members);

                void MapMembers(List<ModelMember> members)
                {
                    if (members != null && members.Count > 0)
                    {
                        for (var i = 0; i < members.Count; i++)
                        {
                            var member = members[i];
                            if (member.MemberType == ModelMemberType.Class)
                            {
                                MapMembers(member.Members);
                            }
                        }
                    }
                }
            }

            // The list is returned in the order the checks ran; an empty list means no issue was
            // detected.
            return retList;
        }
    }
}
