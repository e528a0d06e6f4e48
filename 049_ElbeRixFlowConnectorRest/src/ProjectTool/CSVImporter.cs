/*
 * Turns CSV rows, already split into string arrays, into operation containers, operations and
 * parameters that are appended to an existing connector project. Import groups the rows by
 * container and then by operation, builds input parameters from rows not marked as output, and
 * calls GetOutput and SelectableOutputParameters with the output rows. In m3Mode, GetOutput gives
 * each operation its own record and response models and a transform whose code comes from a
 * template through GetModelTransform. A default response model and the empty record, response and
 * transform models are built lazily and cached on the importer, so operations with identical
 * structure share one instance. After building, Import sets back-references and, in m3Mode,
 * registers the models and transforms with the project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    /// <summary>
    /// Import drives the work, but GetM3DefaultResponseModel and the empty-model members are public
    /// and read the same caches, so one importer hands out the same shared instances across every
    /// operation and every Import call.
    /// </summary>
    internal class CSVImporter
    {
        /// <summary>
        /// Holds zero-based indexes into each row's string array. Every index must be smaller than
        /// the length of every row, or the lookups in Import throw IndexOutOfRangeException.
        /// </summary>
        public class CsvColumns
        {
            public int ContainerNameIndex { get; set; }
            public int ContainerDescriptionIndex { get; set; }
            public int OperationNameIndex { get; set; }
            public int OperationDescriptionIndex { get; set; }
            public int ParameterDescriptionIndex { get; set; }
            public int ParameterNameIndex { get; set; }
            public int ParameterLengthIndex { get; set; }
            public int ParameterTypeIndex { get; set; }
            public int ParameterRequiredIndex { get; set; }
            public int ParameterDirectionIndex { get; set; }
            public int PathIndex { get; set; }
        }

        /// <summary>
        /// Each cache is built on first use and kept for the importer's lifetime, so project.Models
        /// and ModelTransforms can receive one shared copy instead of one per operation.
        /// </summary>
        private Model m3DefaultResponseModel;
        private Model m3EmptyRecordModel;
        private Model m3EmptyResponseModel;
        private ModelTransform m3EmptyTransformModel;

        public CSVImporter()
        {
        }
        /// <summary>
        /// Adds to existingProject and returns that same object rather than a new project. Grouping
        /// runs by container name, then by operation name, then by parameter name for input rows.
        /// In each group the first row supplies descriptions, path, length, required flag and type.
        /// Rows whose direction cell differs from outputIndicator are inputs. The other rows go to
        /// GetOutput and SelectableOutputParameters.
        /// </summary>
        public ConnectorProject Import(ConnectorProject existingProject, bool m3Mode, CsvColumns columnList, List<string[]> rows, string outputIndicator, string numberIndicator, string integerIndicator, string boolIndicator, string selecteableOutputParameterName, IEnumerable<OutputParameter> outputParameters, bool addOutputsAsRef, IEnumerable<Parameter> globalParameters)
        {
            int containerNameColumn = columnList.ContainerNameIndex;
            int containerDescriptionColumn = columnList.ContainerDescriptionIndex;
            int operationNameColumn = columnList.OperationNameIndex;
            int operationDescriptionColumn = columnList.OperationDescriptionIndex;
            int parameterDescriptionColumn = columnList.ParameterDescriptionIndex;
            int parameterNameColumn = columnList.ParameterNameIndex;
            int lengthColumn = columnList.ParameterLengthIndex;
            int typeColumn = columnList.ParameterTypeIndex;
            int requiredColumn = columnList.ParameterRequiredIndex;
            int parameterDirectionColumn = columnList.ParameterDirectionIndex;
            int pathColumn = columnList.PathIndex;

            ConnectorProject project = existingProject;

            //Containers
            var parameterExpression = Expression.Parameter(typeof(string), "s");
            // Compiles s => s != outputIndicator, an ordinal, case-sensitive comparison. With
            // outputIndicator "O", a direction cell "O" marks an output row, while "I", "o" or an
            // empty cell all count as input.
            var notExpression = Expression.NotEqual(parameterExpression, Expression.Constant(outputIndicator));
            var IsInputExpression = Expression.Lambda<Func<string, bool>>(notExpression, parameterExpression).Compile();

            // Compiles a switch from a type cell to QueryParameterType. A cell equal to
            // numberIndicator gives Number, integerIndicator gives Integer and boolIndicator gives
            // Boolean; any other text, including an empty cell, falls to the String default.
            Expression numberConst = Expression.Constant(numberIndicator, typeof(string));
            Expression integerConst = Expression.Constant(integerIndicator, typeof(string));
            Expression boolConst = Expression.Constant(boolIndicator, typeof(string));
            var switchCases = new SwitchCase[]
            {
                Expression.SwitchCase(Expression.Constant(QueryParameterType.Number), numberConst),
                Expression.SwitchCase(Expression.Constant(QueryParameterType.Integer), integerConst),
                Expression.SwitchCase(Expression.Constant(QueryParameterType.Boolean), boolConst),
            };
            var switchVariable = Expression.Parameter(typeof(string), "amb");
            var switchExpression =
                Expression.Switch(
                    typeof(QueryParameterType),
                    switchVariable,
                    Expression.Constant(QueryParameterType.String),
                    GetType().GetMethod("StringCompare"),
                    switchCases);
            var getQueryParameterType = Expression.Lambda<Func<string, QueryParameterType>>(switchExpression, switchVariable).Compile();

            // ToList runs the whole query before AddRange. Containers are sorted by name, while
            // operations and parameters keep the order in which their names first appear in rows.
            project.Containers.AddRange(
                rows
                .GroupBy(g => g[containerNameColumn])
                .Select(a =>
                    {
                        // A GroupBy group always holds at least one row, so First here and in the
                        // nested groups always finds a value.
                        var oc = new OperationContainer(project)
                        {
                            Name = a.Key,
                            Description = a.Select(b => b[containerDescriptionColumn]).First(),
                            Operations = a.GroupBy(c => c[operationNameColumn]).Select(c =>
                            {
                                // Id and DisplayName both start as the operation name until
                                // EnsureIdIsValid runs below. The input list holds the parameters
                                // from input rows, then globalParameters, then at most one
                                // selectable output parameter. Union drops any entry that
                                // Parameter equality treats as a duplicate of an earlier one.
                                var op = new Operation(project)
                                {
                                    Id = c.Key,
                                    DisplayName = c.Key,
                                    Description = c.Select(d => d[operationDescriptionColumn]).First(),
                                    Resource = c.Select(d => d[pathColumn]).First(),
                                    Input = new OperationInput
                                    {
                                        AllParameters = c.Where(d => IsInputExpression(d[parameterDirectionColumn])).GroupBy(d => d[parameterNameColumn]).
                                        Select(
                                            e =>
                                            {
                                                // MaxLength comes from the first length cell: "40"
                                                // gives 40, and an empty or non-numeric cell gives
                                                // 0. IsMandatory is true only for the exact text
                                                // "1", so "true" or "Y" stay false.
                                                QueryParameter param = new QueryParameter
                                                {
                                                    Name = e.Key,
                                                    Description =
                                                        e.Select(f => f[parameterDescriptionColumn])
                                                            .First(),
                                                    MaxLength =
                                                        Int32.TryParse(
                                                            e.Select(f => f[lengthColumn]).FirstOrDefault(), out int max)
                                                            ? max : 0,
                                                    IsMandatory =
                                                        e.Select(f => f[requiredColumn]).FirstOrDefault() == "1",
                                                    QueryParameterType =
                                                        getQueryParameterType(
                                                            e.Select(f => f[typeColumn]).First())
                                                };
                                                return param;
                                            })
                                        .Union(globalParameters)
                                        .Union(SelectableOutputParameters(c.Where(d => !IsInputExpression(d[parameterDirectionColumn])), parameterNameColumn, selecteableOutputParameterName, m3Mode))
                                        .ToList()
                                    },
                                    Output = GetOutput(a.Key, c.Key, c.Where(d => !IsInputExpression(d[parameterDirectionColumn])), parameterNameColumn, project, m3Mode, outputParameters, addOutputsAsRef)
                                };
                                return op;
                            }).ToList()
                        };
                        return oc;
                    })
                .OrderBy(a => a.Name)
                .ToList()
                );

            // Back-references are set here because oc does not exist yet while its Operations
            // initializer runs. GetAllContainers also returns containers that were already in
            // existingProject, so their operations are relinked as well.
            project.GetAllContainers().ForEach(opc =>
            {
                opc.GetAllOperations().ForEach(o => o.Container = opc);
            });

            // This list covers every operation in the project, including earlier ones, so the
            // RestOperation links and EnsureIdIsValid reach all of them.
            List<Operation> resourceOperations = project.GetAllOperations();

            resourceOperations.ForEach(op => op.Input.RestOperation = op);
            resourceOperations.ForEach(op => op.Output.RestOperation = op);

            resourceOperations.ForEach(op => op.EnsureIdIsValid());

            // Registers the models and transforms that GetOutput attached to the operations. Every
            // add is guarded by Contains, so a shared instance such as EmptyResponse, reused by
            // several operations, is added once.
            if (m3Mode)
            {
                //Default Response Model is shared by all M3 Operations
                var defaultResponseModel = GetM3DefaultResponseModel(project);
                if (!project.Models.Contains(defaultResponseModel))
                {
                    project.Models.Add(defaultResponseModel);
                }
                // Nested models reached from the default response model are registered alongside
                // it, so the project holds the whole structure it refers to.
                foreach (Model model in defaultResponseModel.GetAllRelatedModels())
                {
                    if (!project.Models.Contains(model))
                    {
                        project.Models.Add(model);
                    }
                }

                resourceOperations.ForEach(op =>
                {
                    // The target of the 200, priority-1 output's transform is the operation's
                    // response model. First throws InvalidOperationException if outputParameters
                    // held no such entry.
                    Model model = op.Output.OutputParameters.Where(outp => outp.HttpStatusCode == 200 && outp.Priority == 1).First().Transform.TargetModel;
                    if (!project.Models.Contains(model))
                    {
                        project.Models.Add(model);
                    }
                });

                //Record Model needed later
                resourceOperations.ForEach(op =>
                {
                    // The record model is the model of the response's first Object-typed member,
                    // which is the Records array member that GetOutput builds.
                    Model model = op.Output.OutputParameters.Where(outp => outp.HttpStatusCode == 200).First().Transform.TargetModel.Members.Where(
                        m => m.ModelParameterType == ModelParameterType.Object).First().Model;
                    if (!project.Models.Contains(model))
                    {
                        project.Models.Add(model);
                    }
                });
                resourceOperations.ForEach(op =>
                {
                    ModelTransform transform = op.Output.OutputParameters.Where(outp => outp.HttpStatusCode == 200).First().Transform;
                    if (!project.ModelTransforms.Contains(transform))
                    {
                        project.ModelTransforms.Add(transform);
                    }
                });
            }
            return project;
        }


        /// <summary>
        /// Copies outputParameters into a new OperationOutput and, in m3Mode, builds per-operation
        /// record and response models from the output rows. It then points the first 200 output at
        /// the shared default response model, with a transform into the per-operation response
        /// model.
        /// </summary>
        private OperationOutput GetOutput(string containerName, string operationName, IEnumerable<string[]> rows, int parameterNameColumn, ConnectorProject project, bool m3Mode, IEnumerable<OutputParameter> outputParameters, bool addOutputsAsRef)
        {
            var o = new OperationOutput();
            foreach (var outputParameter in outputParameters)
            {
                // The 200, priority-1 entry is cloned in m3Mode because its Model and Transform
                // are overwritten per operation below. With addOutputsAsRef, the other entries are
                // the same instances in every operation; otherwise each operation gets its own
                // clones.
                if (m3Mode && outputParameter.HttpStatusCode == 200 && outputParameter.Priority == 1)
                {
                    //a new model shall be generated for M3 Mode Record
                    o.OutputParameters.Add(outputParameter.Clone<OutputParameter>());
                }
                else if (addOutputsAsRef)
                {
                    o.OutputParameters.Add(outputParameter);
                }
                else
                {
                    o.OutputParameters.Add(outputParameter.Clone<OutputParameter>());
                }
            }
            //Execption: build dedicated Response Model for M3
            if (m3Mode)
            {
                //build temporary M3 Record Model
                Model m3RecordModel = new Model()
                {
                    Name = containerName + "." + operationName + "Record",
                    Members =
                    {
                        new ModelParameter() {Name = "RowIndex", ModelParameterType = ModelParameterType.String},
                    }
                };
                // Example: for container Cont, operation Op and output rows named RowIndex, Code
                // and Name, the record model "Cont.OpRecord" has members RowIndex (String), Code
                // and Name. The row named RowIndex is skipped because that member is already
                // present. With no output rows, the structure matches EmptyRecord and the shared
                // instance replaces it.
                foreach (string[] row in rows)
                {
                    if (row[parameterNameColumn] != "RowIndex")
                    {
                        m3RecordModel.Members.Add(new ModelParameter() { Name = row[parameterNameColumn], JsonName = row[parameterNameColumn] });
                    }
                }

                //check, if M3 Record model is already existing
                if (m3RecordModel.StructureEquals(M3EmptyRecordModel, false)) { m3RecordModel = M3EmptyRecordModel; }

                //build temporary M3 Response Model
                Model m3ResponseModel = new Model()
                {
                    Name = containerName + "." + operationName + "Response",
                    Members =
                    {
                        new ModelParameter() {Name = "Program", JsonName = "Program"},
                        new ModelParameter() {Name = "Transaction", JsonName = "Transaction"}
                    }
                };

                //Primary structure of M3 MIRecord-Model (Valid for F/OIS960MI/ReportList and HIS010MI/GetNextRecord)
                ModelParameter recordParameter = new ModelParameter() { Name = "Records", ModelParameterType = ModelParameterType.Object, Model = m3RecordModel, IsArray = true };
                // recordParameter keeps the record model chosen above, either the dedicated one or
                // the shared EmptyRecord, and the generated transform code is built against it.
                m3ResponseModel.Members.Add(recordParameter);

                //check, if M3 Response model is already existing
                if (m3ResponseModel.StructureEquals(M3EmptyResponseModel, false)) { m3ResponseModel = M3EmptyResponseModel; }
                var m3DefaultResponseModel = GetM3DefaultResponseModel(project);

                // The 200 output's Model becomes the shared default response model, which is the
                // transform's SourceModel. The per-operation response model is its TargetModel.
                o.OutputParameters.Where(op => op.HttpStatusCode == 200).First().Model = m3DefaultResponseModel;

                //build default M3 Transform to recordtype
                var tr = new ModelTransform()
                {
                    SourceModel = m3DefaultResponseModel,
                    TargetModel = m3ResponseModel,
                    Name = m3DefaultResponseModel.Name + " to " + m3ResponseModel.Name,
                    IsArray = false
                };
                tr.Code = GetModelTransform(tr, recordParameter, m3RecordModel);
                // When ModelTransform equality matches the shared empty transform, that instance
                // replaces tr, so operations without distinct output columns all point at one
                // transform.
                if (tr.Equals(GetM3EmptyTransformModel(project))) { tr = GetM3EmptyTransformModel(project); }

                o.OutputParameters.Where(op => op.HttpStatusCode == 200).First().Transform = tr;
            }
            return o;
        }

        /// <summary>
        /// Builds MIResponse once, with Program, Transaction and an MIRecords array whose JSON and
        /// XML name is MIRecord. Each record holds RowIndex and a NameValue array of Name/Value
        /// pairs. If existingProject already holds an equal model, that project instance is cached
        /// instead. Only the first call's argument is consulted; later calls return the cache
        /// whatever project they pass.
        /// </summary>
        public Model GetM3DefaultResponseModel(ConnectorProject existingProject)
        {
            //M3 Variablewert
            if (m3DefaultResponseModel is null)
            {
                Model valueModel = new Model()
                {
                    Name = "NameValue",
                    Members = new List<ModelParameter>() { new ModelParameter() { Name = "Name" }, new ModelParameter() { Name = "Value" } }
                };
                Model nameValueModel = new Model()
                {
                    Name = "MIRecord",
                    Members = new List<ModelParameter>()
                    { new ModelParameter() { Name = "RowIndex" }, new ModelParameter() { Name = "NameValue", ModelParameterType = ModelParameterType.Object, Model = valueModel, IsArray = true } }
                };
                m3DefaultResponseModel = new Model()
                {
                    Name = "MIResponse",
                    XmlTypeName = "miResult",
                    XmlNamespace = "http://lawson.com/m3/miaccess",
                    Members = new List<ModelParameter>() {
                        new ModelParameter() { Name = "Program" },
                        new ModelParameter() { Name = "Transaction" },
                        new ModelParameter() { Name = "MIRecords", JsonName = "MIRecord", XmlName = "MIRecord", ModelParameterType = ModelParameterType.Object, Model = nameValueModel, IsArray = true }
                    }
                };
                if (existingProject.Models.Contains(m3DefaultResponseModel))
                {
                    m3DefaultResponseModel = existingProject.Models.Where(m => m == m3DefaultResponseModel).First();
                }
            }
            return m3DefaultResponseModel;
        }
        /// <summary>
        /// Holds just RowIndex, which is the shape GetOutput builds for an operation without other
        /// output rows. That record model is then replaced by this shared instance.
        /// </summary>
        public Model M3EmptyRecordModel
        {
            get
            {
                if (m3EmptyRecordModel is null)
                {
                    m3EmptyRecordModel = new Model() { Name = "EmptyRecord", Members = new List<ModelParameter>() { new ModelParameter() { Name = "RowIndex" } } };
                }
                return m3EmptyRecordModel;
            }
        }
        /// <summary>
        /// Its Records member points at M3EmptyRecordModel itself, so the empty response and
        /// GetOutput's matched records share one record instance.
        /// </summary>
        public Model M3EmptyResponseModel
        {
            get
            {
                if (m3EmptyResponseModel is null)
                {
                    m3EmptyResponseModel = new Model()
                    {
                        Name = "EmptyResponse",
                        Members = new List<ModelParameter>() {
                            new ModelParameter() { Name = "Program" },
                            new ModelParameter() { Name = "Transaction" },
                            new ModelParameter() { Name = "Records", ModelParameterType = ModelParameterType.Object, Model = M3EmptyRecordModel, IsArray = true  }
                        }
                    };
                }
                return m3EmptyResponseModel;
            }
        }
        /// <summary>
        /// Built once, from the default response model to EmptyResponse, with code generated for
        /// EmptyResponse's Records member. The project passed on the first call decides which
        /// default response model is used as the source.
        /// </summary>
        public ModelTransform GetM3EmptyTransformModel(ConnectorProject project)
        {
            if (m3EmptyTransformModel == null)
            {
                m3EmptyTransformModel = new ModelTransform() { SourceModel = GetM3DefaultResponseModel(project), TargetModel = M3EmptyResponseModel, Name = "M3EmptyTransform", IsArray = false };
                m3EmptyTransformModel.Code = GetModelTransform(m3EmptyTransformModel, M3EmptyResponseModel.Members.Where(m => m.ModelParameterType == ModelParameterType.Object).First(), M3EmptyRecordModel);
            };
            return m3EmptyTransformModel;
        }
        /// <summary>
        /// Loads the transform, the record member and the record model into the generated template
        /// and returns its text with surrounding whitespace trimmed. GetOutput and
        /// GetM3EmptyTransformModel both store this text in ModelTransform.Code.
        /// </summary>
        private string GetModelTransform(ModelTransform transform, ModelParameter recordParameter, Model recordModel)
        {
            var transformTemplate = new ElbeRix.Flow.Connector.Rest.CodeGen.Template.M3ModelTransformTemplate();
            transformTemplate.LoadParameters(transform, recordParameter, recordModel);
            return transformTemplate.TransformText().Trim();
        }

        /// <summary>
        /// This is an iterator, so it runs only when the Union and ToList in Import enumerate it.
        /// It yields nothing when there are no output rows or parameterName is null or whitespace.
        /// Otherwise it yields exactly one optional array parameter: a MatrixParameter in m3Mode, a
        /// QueryParameter otherwise.
        /// </summary>
        private IEnumerable<Parameter> SelectableOutputParameters(IEnumerable<string[]> rows, int parameterNameColumn, string parameterName, bool m3Mode)
        {
            if (rows.Any() && !String.IsNullOrWhiteSpace(parameterName))
            {
                Parameter param;
                if (m3Mode)
                {
                    param = new MatrixParameter
                    {
                        MatrixParameterType = MatrixParameterType.Array
                    };
                }
                else
                {
                    param = new QueryParameter
                    {
                        QueryParameterType = QueryParameterType.Array
                    };
                }
                param.Name = parameterName;
                param.IsArray = true;
                param.CollectionFormat = ParameterCollectionFormat.Csv;
                param.Item = new ParameterItem();
                param.Item.ParameterType = ParameterItemType.String;
                // The allowed values are the output rows' parameter names, one per row in row
                // order, with repeated names kept. For output rows Code and Name, the enum is
                // ["Code", "Name"].
                param.Item.EnumMembers = rows.Select(r => r[parameterNameColumn]).ToArray();
                param.IsMandatory = false;
                yield return param;
            }
        }
    }
}
