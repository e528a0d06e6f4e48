/*
 * Bindable basic view of an application package: identity, name, lock, folder and metadata, plus a
 * string indexer over its properties and change events for background color index and image.
 * ImageString also raises PropertyChanged through BindableModel, while BackgroundColorIndex raises
 * only its own event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageBasic : BindableModel
    {
        [SharedFriendlyCategory("Basic Properties")]
        [SharedFriendlyName("Application package ID")]
        public Guid Identifier { get; set; }
        [SharedFriendlyCategory("Basic Properties")]
        [SharedFriendlyName("Name")]
        public string Name { get; set; }
        public bool Locked { get; set; }
        public Guid FolderIdentifier { get; set; }
        public SharedApplicationPackageMetaData MetaData { get; set; }

        public SharedApplicationPackageBasic()
        {
            // Runs before any object initializer sets Name or FolderIdentifier, so MetaData starts
            // with a null Name and Guid.Empty; later changes to these properties are not copied
            // into MetaData.
            MetaData = new SharedApplicationPackageMetaData
            {
                Name = this.Name,
                FolderIdentifier = this.FolderIdentifier,
                ApplicationMetaData = new Dictionary<string, string>
                {
                }
            };
        }

        public object this[string propertyName]
        {
            // Looks up the property by name through GetPropertyInfo and reads or writes it by
            // reflection, so this["Name"] reads the same value as Name; a value of the wrong type
            // fails in SetValue.
            get { return this.GetPropertyInfo(propertyName).GetValue(this, null); }
            set { this.GetPropertyInfo(propertyName).SetValue(this, value, null); }
        }

        public event Action<object> BackroundColorIndexChanged;
        public event Action<object> ImageStringChanged;

        /// <summary>
        /// Starts at -1; the setter raises BackroundColorIndexChanged on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        private int backgroundColorIndex = -1;
        public int BackgroundColorIndex
        {
            get { return backgroundColorIndex; }
            set
            {
                backgroundColorIndex = value;
                if (BackroundColorIndexChanged != null)
                    BackroundColorIndexChanged.Invoke(this);
            }
        }

        private string imageString;

        public string ImageString
        {
            get { return imageString; }
            set
            {
                // Skipping equal values keeps repeated assignments from raising both notifications
                // again.
                if (imageString == value) return;
                imageString = value;
                InvokePropertyChanged(new PropertyChangedEventArgs("ImageString"));
                if (ImageStringChanged != null)
                    ImageStringChanged.Invoke(this);
            }
        }
    }
}
