/*
 * Base class for models that raise INotifyPropertyChanged events on request and look up their own
 * runtime properties by name, throwing MemberAccessException instead of returning null when no
 * property matches.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace ElbeRix.Flow.Communication.DC
{
	public abstract class BindableModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public void InvokePropertyChanged(PropertyChangedEventArgs e)
		{
			PropertyChanged?.Invoke(this, e);
		}

		public PropertyInfo GetPropertyInfo(string propertyName)
		{
			var pi = GetType().GetRuntimeProperty(propertyName);
			if (pi == null)
			{
				throw new MemberAccessException("Unable to find property "+propertyName+" for type " + GetType().Name);
			}
			return pi;
		}
	}
}
