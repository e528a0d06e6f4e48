/*
 * Converts values to a column type named by string, or to a CLR key type.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services;

public interface IDatabaseTypeConverter
{
	object ToDatabaseType(object value, string targetType);
	object ToDbContextKeyValue(object sourceValue, Type targetType);
}
