/*
 * Bindable model for an application package's basic fields: identifier, name, folder, metadata, a
 * background colour index and an image string. The constructor attaches a metadata object. The
 * string indexer reads and writes any public property by name through the base class's reflection
 * lookup. The two display fields raise their own events, so listeners can react to colour and
 * image changes separately from ordinary property binding.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
	public class SharedApplicationPackageBasic : BindableModel
	{
		//==========================================================
		//EVENT
		//==========================================================
		public event Action<object> BackroundColorIndexChanged;
		public event Action<object> ImageStringChanged;

		public SharedApplicationPackageBasic()
		{
			// Name and FolderIdentifier are copied here before anything has set them, so the
			// metadata starts with a null name and an empty Guid and does not follow later
			// assignments to this object's properties.
			this.MetaData = new SharedApplicationPackageMetaData()
			{
				Name=this.Name,
				FolderIdentifier=this.FolderIdentifier,
				ApplicationMetaData=new Dictionary<string, string>()
			};
		}

		#region public Guid Identifier { get; set; }
		private Guid topLevelIdentifier;
		[FriendlyName("Application package ID")]
		[ElbeRix.Framework.Attributes.Category("Basic Properties")]
		public Guid Identifier
		{
			get { return topLevelIdentifier; }
			set { topLevelIdentifier = value; }
		}
		#endregion
		#region public string Name { get; set; }
		private string topLevelName;
		[FriendlyName("Name")]
		[ElbeRix.Framework.Attributes.Category("Basic Properties")]
		public string Name
		{
			get { return topLevelName; }
			set { topLevelName = value; }
		}
		#endregion
		#region public Guid FolderIdentifier { get; set; }
		private Guid folderIdentifier;
		public Guid FolderIdentifier
		{
			get { return folderIdentifier; }
			set { folderIdentifier = value; }
		}
		#endregion
		#region public SharedApplicationPackageMetaData MetaData { get; set; }
		private SharedApplicationPackageMetaData metaData;
		public SharedApplicationPackageMetaData MetaData
		{
			get { return metaData; }
			set { metaData = value; }
		}
		#endregion

		#region public object this [ string propertyName ] { get; set; }
		/// <summary>
		/// Implement the this[] property
		/// </summary>
		/// <param name="propertyName">Name of the property to set</param>
		/// <returns>property value</returns>
		public object this[string propertyName]
		{
			get
			{
				// An unknown name throws MemberAccessException from GetPropertyInfo rather than
				// returning null.
				System.Reflection.PropertyInfo propertyInfo = GetPropertyInfo(propertyName);
				return propertyInfo.GetValue(this,null);
			}
			set
			{
				// SetValue throws when the value cannot be assigned to the property's type.
				System.Reflection.PropertyInfo propertyInfo = GetPropertyInfo(propertyName);
				propertyInfo.SetValue(this,value,null);
			}
		}
		#endregion

		/// <summary>
		/// Starts at -1 until an index is assigned.
		/// </summary>
		private int backgroundColorIndex = -1;
		public int BackgroundColorIndex
		{
			get{return backgroundColorIndex;}
			set
			{
				backgroundColorIndex=value;
				
				// Raised on every assignment, even when the value is unchanged; PropertyChanged is
				// not raised for this property.
				if(this.BackroundColorIndexChanged!=null)
					this.BackroundColorIndexChanged(this);
			}
		}

		private string imageString;
		public string ImageString
		{
			get{return imageString;}
			set
			{
				// Only a real change updates the field, and binding listeners get PropertyChanged
				// before ImageStringChanged subscribers are called.
				bool changed=imageString!=value;
				if(changed)
				{
					imageString=value;
					InvokePropertyChanged(new PropertyChangedEventArgs("ImageString"));

					if(this.ImageStringChanged!=null)
						this.ImageStringChanged(this);
				}
			}
		}
	}
}
