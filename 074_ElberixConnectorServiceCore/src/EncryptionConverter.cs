/*
 * Entity Framework value converter that passes each string through the data protector's Protect on
 * write and Unprotect on read.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Elberix.Connector.Service.Core;

internal class EncryptionConverter : ValueConverter<string, string>
{
    public EncryptionConverter(IDataProtector protector, ConverterMappingHints mappingHints) : 
        base(s => protector.Protect(s), s => protector.Unprotect(s), mappingHints)
    {
    }
}
