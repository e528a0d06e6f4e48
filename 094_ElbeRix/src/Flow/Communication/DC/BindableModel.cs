/*
 * Base class for bindable models: raises PropertyChanged on request and looks up properties by
 * name for reflection-based access.
 */
using System;
using System.ComponentModel;
namespace ElbeRix.Flow.Communication.DC
{
	public abstract class BindableModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public void InvokePropertyChanged(PropertyChangedEventArgs e)
		{
			if(PropertyChanged != null)
				PropertyChanged(this, e);
		}

		public System.Reflection.PropertyInfo GetPropertyInfo(string propertyName)
		{
			var p = this.GetType().GetRuntimeProperty(propertyName);
			// A missing property throws MemberAccessException naming the property and the runtime
			// type, so callers never receive null.
			if(p==null)
				throw new System.MemberAccessException(string.Format("Unable to find property {0} for type {1}", propertyName, this.GetType().Name));
			
			return p;
		}
	}
}
