using System.Reflection;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;

namespace Elberix.Connector.Service.Core;

/// <summary>
/// Stores every property marked [Encrypted] through EncryptionConverter, once the model (with the
/// entities a connector's own context adds) is complete.
/// </summary>
internal class EncryptedConvention(IDataProtector protector) : IModelFinalizingConvention
{
    public void ProcessModelFinalizing(IConventionModelBuilder modelBuilder, IConventionContext<IConventionModelBuilder> context)
    {
        foreach (var property in modelBuilder.Metadata.GetEntityTypes().SelectMany(entityType => entityType.GetDeclaredProperties()))
        {
            if (property.PropertyInfo?.GetCustomAttribute<EncryptedAttribute>() != null)
            {
                property.Builder.HasConversion(new EncryptionConverter(protector, null));
            }
        }
    }
}
