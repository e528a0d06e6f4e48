/*
 * Stores each workflow version in two places: a database row holding its id, version number,
 * source partner and name, and three files (.workflow, .tasks, .xml) named after the version id in
 * a folder beside the executing assembly. AddWorkflow writes the three files and then the row.
 * GetWorkflow and GetConnectorTask read those JSON files back through a reflection-based packing
 * kit, while GetWorkflowXml returns the XML text as stored. The metadata methods load a workflow
 * and turn its start parameters and end-step return variable into parameter descriptions,
 * recursing into complex members. DeleteWorkflow removes the row and then the matching files, and
 * each database call opens and disposes its own context from the factory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Reflection;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Service.Core.DbContext;
using Elberix.Connector.Shared.DesignTime.Model;
using WorkflowVariable = ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable;
using VariableType = Elberix.Connector.Shared.DesignTime.Model.VariableType;

namespace Elberix.Connector.Service.Core.Areas.Workflows
{
    /// <summary>
    /// Generic over the concrete context so any context derived from ConnectorDbContextBase can
    /// supply the Workflows set used below.
    /// </summary>
    public class WorkflowRepository<TConnectorDbContext> : IWorkflowRepository
        where TConnectorDbContext : ConnectorDbContextBase
    {
        private readonly IDbContextFactory<TConnectorDbContext> dbContextFactory;

        /// <summary>
        /// Folder that holds the per-version files; set by the constructor and read by every file
        /// operation, so all versions share one directory.
        /// </summary>
        private string _outputPath;

        private void EstablishPath()
        {
            _outputPath = "Workflows";
            // The literal is relative, so this branch runs on every construction; it would be
            // skipped only if the literal were an absolute path.
            if (!Path.IsPathRooted(_outputPath))
            {
                // Resolves to "<assembly directory>/Workflows"; when no directory can be derived,
                // combining with an empty string leaves plain "Workflows", which then resolves
                // against the current working directory.
                _outputPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty,
                    _outputPath);
            }
        }

        public WorkflowRepository(IDbContextFactory<TConnectorDbContext> dbContextFactory)
        {
            this.dbContextFactory = dbContextFactory;
            EstablishPath();
        }

        /// <summary>
        /// Only the first UserEntryPoint is read; First throws InvalidOperationException if the
        /// workflow has none, and a missing .workflow file surfaces as the exception from
        /// GetWorkflow.
        /// </summary>
        public async Task<List<InputParameterMetadata>> GetWorkflowInputMetadata(string workflowVersion,
            CancellationToken cancellationToken)
        {
            Workflow workflow = await GetWorkflow(workflowVersion, cancellationToken);

            UserEntryPoint startStep = workflow.AllSteps.OfType<UserEntryPoint>().First();

            var inputParameters = new List<InputParameterMetadata>();
            if (!startStep.StartParameters.Any())
            {
                return inputParameters;
            }

            // Each start parameter becomes one top-level entry, in the order StartParameters
            // yields them, with complex ones expanded recursively.
            foreach (WorkflowVariable workflowVariable in startStep.StartParameters)
            {
                inputParameters.Add(ConvertToInputParameterMetadata(workflowVariable));
            }

            return inputParameters;
        }

        public async Task<OutputParameterMetadata> GetWorkflowOutputMetadata(string workflowVersion,
            CancellationToken cancellationToken)
        {
            Workflow workflow = await GetWorkflow(workflowVersion, cancellationToken);

            EndStep endStep = workflow.AllSteps.OfType<EndStep>().First();
            // Matches a global type by the first return variable name of the first EndStep; when
            // the end step names no return variable, FirstOrDefault yields null and normally
            // nothing matches, so only the fixed status fields are returned.
            ComplexVariable? outputVariable = workflow.GlobalTypeSpace.FirstOrDefault(variable =>
                variable.Name == endStep.ReturnVariableNames.FirstOrDefault());

            // A synthetic complex wrapper named "Output" that holds the workflow result plus the
            // fixed status fields.
            var result = new OutputParameterMetadata()
            {
                ComplexContents = new List<ParameterMetadata>(),
                Type = VariableType.Complex,
                Name = "Output",
                DisplayName = "Output"
            };

            if (outputVariable != null)
            {
                OutputParameterMetadata outputParameterMetadata = ConvertToOutputParameterMetadata(outputVariable);
                // The converter sets no Identifier or Order on the top node, so they are filled
                // here; the Type assignment repeats what the converter already set.
                outputParameterMetadata.Identifier = outputVariable.Name;
                outputParameterMetadata.Order = 0;
                outputParameterMetadata.Type = MapType(outputVariable.Type);
                result.ComplexContents.Add(outputParameterMetadata);
            }

            // The three status fields follow with orders 3, 4 and 5; their VariableType is String
            // while DotNetTypeName carries the .NET type name (Boolean or String).
            result.ComplexContents.Add(new OutputParameterMetadata
            {
                Identifier = "HasFailed",
                Name = "HasFailed",
                DotNetTypeName = typeof(bool).FullName,
                DisplayName = "HasFailed",
                Type = VariableType.String,
                Order = 3
            });
            result.ComplexContents.Add(new OutputParameterMetadata
            {
                Identifier = "ErrorMessage",
                Name = "ErrorMessage",
                DotNetTypeName = typeof(string).FullName,
                DisplayName = "ErrorMessage",
                Type = VariableType.String,
                Order = 4
            });
            result.ComplexContents.Add(new OutputParameterMetadata
            {
                Identifier = "ResultIsFromCache",
                Name = "ResultIsFromCache",
                DotNetTypeName = typeof(bool).FullName,
                DisplayName = "ResultIsFromCache",
                Type = VariableType.String,
                Order = 5
            });

            return result;
        }

        /// <summary>
        /// AsNoTracking returns detached entities, which stay usable after the context is disposed
        /// at the end of this method.
        /// </summary>
        public async Task<List<DBModel.Workflow>> GetAllWorkflows(CancellationToken cancellationToken)
        {
            await using TConnectorDbContext dbContext = await dbContextFactory.CreateDbContextAsync(cancellationToken);

            return await dbContext.Workflows.AsNoTracking().ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Writes the files before adding the row, so if SaveChangesAsync throws the three files
        /// remain on disk; the return value is the count of saved entries from SaveChangesAsync,
        /// normally 1.
        /// </summary>
        public async Task<int> AddWorkflow(Guid versionId, int version, Guid sourcePartnerId,
            string workflowName, string workflowContent, string taskContent, string workflowXml,
            CancellationToken cancellationToken)
        {
            await using var dbContext = await dbContextFactory.CreateDbContextAsync(cancellationToken);

            // Repeats the constructor's rooting; after construction the path is already rooted, so
            // this normally does nothing.
            if (!Path.IsPathRooted(_outputPath))
            {
                _outputPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty,
                    _outputPath);
            }

            // The folder is created only here, so reads and deletes depend on at least one
            // AddWorkflow having run.
            if (!Directory.Exists(_outputPath))
            {
                Directory.CreateDirectory(_outputPath);
            }

            // WriteAllTextAsync overwrites existing files, so adding the same versionId again
            // replaces its files before the duplicate row is saved.
            await File.WriteAllTextAsync(Path.Combine(_outputPath, $"{versionId}.workflow"), workflowContent,
                cancellationToken);
            await File.WriteAllTextAsync(Path.Combine(_outputPath, $"{versionId}.tasks"), taskContent, cancellationToken);
            await File.WriteAllTextAsync(Path.Combine(_outputPath, $"{versionId}.xml"), workflowXml, cancellationToken);

            dbContext.Workflows.Add(new DBModel.Workflow()
            {
                Id = versionId,
                Version = version,
                SourcePartnerId = sourcePartnerId,
                Name = workflowName
            });
            return await dbContext.SaveChangesAsync(cancellationToken);
        }

        /// <summary>
        /// Reads "&lt;versionId&gt;.workflow"; a missing file throws FileNotFoundException. A new
        /// packing kit is built per call, with type lookup limited to the assembly that defines
        /// Workflow.
        /// </summary>
        public async Task<Workflow> GetWorkflow(string versionId, CancellationToken cancellationToken)
        {
            string workflowJson = await File.ReadAllTextAsync(Path.Combine(_outputPath, $"{versionId}.workflow"),
                cancellationToken);

            var formatter = new ReflectionFormatter(new[] { typeof(Workflow).Assembly });
            var workflowXmlUnpackingKit = new PackingKit(formatter, new JsonDotNetWriter(),
                new ReflectionTypeResolver(), FlowEngineTypeConverters.DefaultResolver);

            PackingContext context = workflowXmlUnpackingKit.CreatePackingContext();
            return await context.ReadAndUnpackAsync<Workflow>(workflowJson);
        }

        /// <summary>
        /// Returns the stored XML text unchanged; it is never parsed here.
        /// </summary>
        public async Task<string> GetWorkflowXml(string versionId, CancellationToken cancellationToken)
        {
            return 
                await File.ReadAllTextAsync(Path.Combine(_outputPath, $"{versionId}.xml"), cancellationToken);
        }

        /// <summary>
        /// Same unpacking setup as GetWorkflow, applied to the "&lt;id&gt;.tasks" file and read as
        /// a ConnectorTaskCollection.
        /// </summary>
        public async Task<ConnectorTaskCollection> GetConnectorTask(string workflowVersionId,
            CancellationToken cancellationToken)
        {
            string workflowJson = await File.ReadAllTextAsync(Path.Combine(_outputPath, $"{workflowVersionId}.tasks"),
                cancellationToken);

            var formatter = new ReflectionFormatter(new[] { typeof(Workflow).Assembly });
            var workflowXmlUnpackingKit = new PackingKit(formatter, new JsonDotNetWriter(),
                new ReflectionTypeResolver(), FlowEngineTypeConverters.DefaultResolver);

            PackingContext context = workflowXmlUnpackingKit.CreatePackingContext();

            return 
                await context.ReadAndUnpackAsync<ConnectorTaskCollection>(workflowJson);
        }

        /// <summary>
        /// Only the Id of the passed entity is used to find the tracked row; if no row exists, 0 is
        /// returned and no files are touched.
        /// </summary>
        public async Task<int> DeleteWorkflow(DBModel.Workflow workflow, CancellationToken cancellationToken)
        {
            await using TConnectorDbContext dbContext = await dbContextFactory.CreateDbContextAsync(cancellationToken);

            var workflowFromDb = await dbContext.Workflows.FindAsync(new object?[] { workflow.Id }, cancellationToken);

            if (workflowFromDb != null)
            {
                dbContext.Workflows.Remove(workflowFromDb);

                int removedRecords = await dbContext.SaveChangesAsync(cancellationToken);

                // Files go only after the row delete is saved; the pattern "<id>*.*" catches the
                // three version files and any other file whose name begins with the id, and each
                // delete failure is swallowed so the result reflects the database only.
                foreach (string filePath in Directory.GetFiles(_outputPath, $"{workflow.Id}*.*"))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                return removedRecords;
            }

            return 0;
        }

        /// <summary>
        /// Uses the variable name as Identifier, Name and DisplayName; for complex variables, each
        /// member is converted recursively and its Identifier replaced by the member key, e.g. a
        /// record "Customer" with member "Id" yields a Complex node holding one child whose
        /// Identifier is "Id".
        /// </summary>
        private static InputParameterMetadata ConvertToInputParameterMetadata(WorkflowVariable variable)
        {
            InputParameterMetadata inputParameterMetadata = new InputParameterMetadata
            {
                Identifier = variable.Name,
                Name = variable.Name,
                DisplayName = variable.Name,
                Type = MapType(variable.Type)
            };

            if (variable.IsComplex())
            {
                inputParameterMetadata.DotNetTypeName = "Complex";
                inputParameterMetadata.ComplexContents = new List<ParameterMetadata>();
                foreach ((string? memberName, WorkflowVariable? member) in variable.AsComplex().ComplexContents.Members)
                {
                    InputParameterMetadata parameterMetadata = ConvertToInputParameterMetadata(member);
                    parameterMetadata.Identifier = memberName;
                    inputParameterMetadata.ComplexContents.Add(parameterMetadata);
                }
            }
            else
            {
                // Every non-complex variable is described as a string, whatever its underlying
                // flow type.
                inputParameterMetadata.DotNetTypeName = typeof(string).FullName;
            }

            return inputParameterMetadata;
        }

        /// <summary>
        /// Unlike the input version, this sets only Name and Type, leaving Identifier to the caller
        /// (member key, or the variable name for the top node) and DisplayName unset.
        /// </summary>
        private static OutputParameterMetadata ConvertToOutputParameterMetadata(WorkflowVariable? variable)
        {
            OutputParameterMetadata outputParameterMetadata = new OutputParameterMetadata
            {
                Name = variable.Name,
                Type = MapType(variable.Type)
            };

            if (variable.IsComplex())
            {
                outputParameterMetadata.DotNetTypeName = "Complex";
                outputParameterMetadata.ComplexContents = new List<ParameterMetadata>();
                foreach ((var memberName, WorkflowVariable? member) in variable.AsComplex().ComplexContents.Members)
                {
                    OutputParameterMetadata parameterMetadata = ConvertToOutputParameterMetadata(member);
                    parameterMetadata.Identifier = memberName;
                    outputParameterMetadata.ComplexContents.Add(parameterMetadata);
                }
            }
            else
            {
                outputParameterMetadata.DotNetTypeName = typeof(string).FullName;
            }

            return outputParameterMetadata;
        }

        /// <summary>
        /// Simple maps to String, Record to Complex and Table to List; any other value throws
        /// ArgumentOutOfRangeException, which propagates out of both metadata methods.
        /// </summary>
        private static VariableType MapType(WorkflowVariable.VariableType flowType)
        {
            switch (flowType)
            {
                case WorkflowVariable.VariableType.Simple:
                    return VariableType.String;
                case WorkflowVariable.VariableType.Record:
                    return VariableType.Complex;
                case WorkflowVariable.VariableType.Table:
                    return VariableType.List;
                default:
                    throw new ArgumentOutOfRangeException(nameof(flowType), flowType, null);
            }
        }
    }
}
