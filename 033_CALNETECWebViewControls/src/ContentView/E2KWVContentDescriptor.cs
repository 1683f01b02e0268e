/*
 * Holds a file path, a description and a MIME type for one piece of content. When no MIME type was
 * given, the MimeType getter works one out from the path's extension and keeps it in the field.
 */
using System.IO;
using CALNETEC.Common;
using CALNETEC.Mime;

namespace CALNETEC.WebView.Controls.ContentView
{
    [System.Serializable]
    public class E2KWVContentDescriptor
    {
        private string _filePath = "";
        private string _description = "";
        private string _mimeType = "";

        public E2KWVContentDescriptor()
        {
        }

        public E2KWVContentDescriptor(string yFilePath, string yDescription)
            : this(yFilePath, yDescription, "")
        {
        }

        public E2KWVContentDescriptor(string yFilePath, string yDescription, string yMimeType)
            : this()
        {
            _description = yDescription;
            _filePath = yFilePath;
            _mimeType = yMimeType;
        }

        public string FilePath { get => _filePath; set => _filePath = value; }
        public string Description { get => _description; set => _description = value; }
        public string MimeType
        {
            get
            {
                // A null, empty or blank type starts the lookup: the extension, such as ".PNG"
                // from "a/b.PNG", goes through FileHelper.EnsureNonDottedLowerExtension and then
                // MimeTypeMap. The result is written back to _mimeType, so a non-blank result
                // stays even if FilePath changes later.
                if (StringHelpers.IsNullOrEmptyTrimmed(_mimeType))
                {
                    string mExt = Path.GetExtension(_filePath);
                    mExt = FileHelper.EnsureNonDottedLowerExtension(mExt);
                    _mimeType = MimeTypeMap.GetMimeTypeByExtension(mExt);
                }
                return _mimeType;
            }
            set => _mimeType = value;
        }
    }
}
