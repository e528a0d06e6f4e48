/*
 * File view model holding a name, a content stream, a new flag and a Guid identifier; IsImage and
 * MimeType are worked out from Name each time they are read.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    public class WebFileReference
    {
        public Boolean IsImage
        {
            get
            {
                string extension = Path.GetExtension(Name);
                // A name with no extension, or a null Name, is never treated as an image.
                if (String.IsNullOrEmpty(extension))
                    return false;
                // The extension is lower-cased first, so "photo.PNG" gives ".png" and counts as an
                // image.
                return ".jpg,.jpeg,.png,.gif,.bmp".Contains(extension.ToLower()) ? true : false;
            }
        }

        public string MimeType
        {
            get
            {
                // A null or empty name gives an empty MIME type without calling MimeMapping.
                if (String.IsNullOrEmpty(Name))
                    return String.Empty;
                return MimeMapping.GetMimeMapping(Name);
            }
        }

        public string Name { get; set; }
        public Stream File { get; set; }
        public bool IsNew { get; set; }
        public Guid Identifier { get; set; }
    }
}
