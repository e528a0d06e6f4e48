/*
 * Takes LiveLoggingItem entries through AddLog and exposes LogItemAdded for subscribers.
 */
using Elberix.Connector.Service.Core.Areas.Logging.Model;
using System;
using Microsoft.Extensions.Logging;

namespace Elberix.Connector.Service.Core.Areas.Logging;

public interface ILiveLogger
{
	event EventHandler<ItemAddedEventArgs> LogItemAdded;

	void AddLog(LiveLoggingItem item);
}
