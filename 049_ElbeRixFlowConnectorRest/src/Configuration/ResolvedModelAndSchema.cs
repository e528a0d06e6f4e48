/*
 * Pairs a schema with the model built for it; ResolveModel fills that model's base model and
 * members from the schema, looking schemas up in definedModels, then clears IsUnresolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NJsonSchema;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    internal class ResolvedModelAndSchema
    {
        public Model Model { get; set; }

        public JsonSchema Schema { get; set; }

        internal void ResolveModel(List<ResolvedModelAndSchema> definedModels,  List<EnumModel> definedEnumModels)
        {
            // An object schema with an additional-properties schema replaces the model with
            // Model.Undefined and gets no members.
            if (Schema.AdditionalPropertiesSchema != null && Schema.Type == JsonObjectType.Object)
            {
                Model = Model.Undefined;
            }
            else
            {
                Model.XmlTypeName = Model.Name;

                if (Schema.AllOf.Any())
                {
                    var baseModelSchema = Schema.AllOf.FirstOrDefault(s => s.Reference != null);
                    // A reference back to this same schema is skipped; otherwise First throws when
                    // the base schema has no entry.
                    if (baseModelSchema != null && baseModelSchema.ActualSchema != Schema)
                    {
                        Model.BaseModel = definedModels.First(d => d.Schema == baseModelSchema.ActualSchema).Model;
                    }
                }

                var members = ModelParameter.FromJsonProperties(Schema.ActualProperties, definedModels, definedEnumModels, false, false);
                Model.Members = members;
            }

            // This runs after both branches, so in the first branch it is Model.Undefined that
            // gets marked.
            Model.IsUnresolved = false;
        }
    }
}
