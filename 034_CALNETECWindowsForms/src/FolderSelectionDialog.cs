using System;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Ermöglicht das Auswählen eines Verzeichnisses wie mit dem OpenFileDialog.
    /// </summary>
    public class FolderSelectionDialog : Component
    {
        private System.Windows.Forms.OpenFileDialog _wrappedOFD = null;
        private String _selectedFolderPath = "";

        /// <summary>
        /// Constructor.
        /// </summary>
        public FolderSelectionDialog(IContainer yContainer)
        {
            // Registering with the container means the container disposes this component along
            // with its other components.
            yContainer.Add(this);
        }

        public FolderSelectionDialog()
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (_wrappedOFD != null) { _wrappedOFD.Dispose(); }
            _wrappedOFD = null;
        }

        /// <summary>
        /// The wrapped OpenFileDialog.
        /// </summary>
        protected System.Windows.Forms.OpenFileDialog OFD
        {
            get
            {
                EnsureOpenFileDialog();
                return _wrappedOFD;
            }
        }

        public String InitialDirectory
        {
            get { return OFD.InitialDirectory; }
            // A null or empty value means the current working directory.
            set { OFD.InitialDirectory = value == null || value.Length == 0 ? System.Environment.CurrentDirectory : value; }
        }

        /// <summary>
        /// Dialogüberschrift
        /// </summary>
        public String Title
        {
            get
            {
                return OFD.Title;
            }
            set
            {
                // A null title is replaced by a fixed default.
                OFD.Title = value == null ? "Select a folder" : value;
            }
        }

        /// <summary>
        /// Selected folder.
        /// </summary>
        public String SelectedFolderPath
        {
            get { return _selectedFolderPath; }
        }

        private void EnsureOpenFileDialog()
        {
            if (_wrappedOFD == null)
            {
                _wrappedOFD = new System.Windows.Forms.OpenFileDialog();

                _wrappedOFD.Filter = "Folders|\n";
                _wrappedOFD.AddExtension = false;
                _wrappedOFD.CheckFileExists = false;
                _wrappedOFD.DereferenceLinks = true;
                _wrappedOFD.Multiselect = false;

            }
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <returns>Dialog result.</returns>
        public bool ShowDialog()
        {
            return ShowDialog(null);
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="yOwner">Dialog owner.</param>
        /// <returns>Dialog result.</returns>
        public bool ShowDialog(IWin32Window yOwner)
        {
            IntPtr windowHandle = IntPtr.Zero;

            if (yOwner != null)
            {
                windowHandle = yOwner.Handle;
            }

            bool result = false;

            // Major version 6 and later use the folder-picking mode of the file dialog, reached
            // through non-public WinForms members. Older systems fall back to FolderBrowserDialog.
            if (System.Environment.OSVersion.Version.Major >= 6) //check if OS is Vista or later
            {
                System.Reflection.Assembly assWinForms = null;
                // The internal types are resolved from the System.Windows.Forms assembly that this
                // assembly references.
                foreach (AssemblyName an in Assembly.GetExecutingAssembly().GetReferencedAssemblies())
                {
                    if (an.FullName.StartsWith("System.Windows.Forms"))
                    {
                        assWinForms = Assembly.Load(an);
                        break;
                    }
                }


                Type OFDtype = typeof(System.Windows.Forms.OpenFileDialog);

                Type vistaDialogType = GetType(assWinForms, "System.Windows.Forms.FileDialogNative+IFileDialog");

                // The OpenFileDialog creates and prepares its native dialog, so its own settings
                // such as Title and InitialDirectory are applied.
                object openFileDialog = CallMethodSimple(OFDtype, OFD, "CreateVistaDialog");

                CallMethod(OFDtype, OFD, "OnBeforeVistaDialog", new object[] { openFileDialog });

                Type FileDialogType = typeof(System.Windows.Forms.FileDialog);

                UInt32 options = (UInt32)CallMethodSimple(FileDialogType, OFD, "GetOptions");
                // The folder-picking flag is added to the options the OpenFileDialog already
                // computed.
                options |= (UInt32)GetEnumValue(assWinForms, "System.Windows.Forms.FileDialogNative+FOS", "FOS_PICKFOLDERS");

                CallMethod(vistaDialogType, openFileDialog, "SetOptions", new object[] { options });


                UInt32 cookie = 0;
                object vistaEvents = CreateInstance(assWinForms, "System.Windows.Forms.FileDialog+VistaDialogEvents", new object[] { OFD });
                object[] pars = new object[] { vistaEvents, cookie };
                // The cookie is an out argument; Invoke writes its new value back into the
                // argument array, and it is read from there.
                CallMethod(vistaDialogType, openFileDialog, "Advise", pars);
                cookie = (UInt32)pars[1];


                try
                {
                    // Show returns an HRESULT, and only 0 counts as a confirmed selection. The
                    // picked folder comes back through the OpenFileDialog's FileName.
                    result = (int)CallMethod(vistaDialogType, openFileDialog, "Show", new object[] { windowHandle }) == 0;

                    _selectedFolderPath = OFD.FileName;
                }
                finally
                {
                    // Unadvise runs even when Show throws. KeepAlive keeps the event object
                    // reachable until after that call.
                    CallMethod(vistaDialogType, openFileDialog, "Unadvise", new object[] { cookie });
                    GC.KeepAlive(vistaEvents);
                }
            }
            else
            {
                FolderBrowserDialog browser = new FolderBrowserDialog();
                browser.Description = Title;
                browser.SelectedPath = InitialDirectory;
                browser.ShowNewFolderButton = false;

                if (browser.ShowDialog(yOwner) == DialogResult.OK)
                {
                    result = false;
                    // FileName is mirrored so that both ways of showing leave the result in the
                    // same place.
                    OFD.FileName = browser.SelectedPath;
                    _selectedFolderPath = browser.SelectedPath;
                    result = true;
                }
            }

            return result;
        }

        #region Helper-Methods

        private Type GetType(Assembly yAssembly, string typeName)
        {
            Type type = null;

            // Nested types are given as Outer+Inner. The outer type is taken from the assembly,
            // and each further part is looked up among public and non-public nested types.
            string[] names = typeName.Split(new char[] { '+' });

            if (names.Length > 0)
            {
                type = yAssembly.GetType(names[0]);
            }
            for (int i = 1; i < names.Length; i++)
            {
                type = type.GetNestedType(names[i], BindingFlags.NonPublic | BindingFlags.Public);
            }

            return type;
        }

        private object CallMethodSimple(Type yType, object yInstance, string yName)
        {
            return CallMethod(yType, yInstance, yName, new object[] { });
        }

        private object CallMethod(Type yType, object yInstance, string yName, object[] yParameters)
        {
            // Public and non-public instance methods are both searched, because the members called
            // here are internal to WinForms.
            return yType.GetMethod(
                     yName,
                     BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                     .Invoke(yInstance, yParameters);
        }

        private object GetEnumValue(Assembly yAssembly, string yTypeName, string yValueName)
        {
            return GetType(yAssembly, yTypeName).GetField(yValueName).GetValue(null);
        }

        private object CreateInstance(Assembly yAssembly, string yTypeName, object[] yKonstruktorParameters)
        {
            // Each public constructor is tried until one accepts the arguments. When none does,
            // the result is null.
            ConstructorInfo[] infos = GetType(yAssembly, yTypeName).GetConstructors();

            foreach (ConstructorInfo info in infos)
            {
                try
                {
                    object result = info.Invoke(yKonstruktorParameters);
                    return result;
                }
                catch { }
            }

            return null;
        }

        #endregion Helper-Methods
    }
}
