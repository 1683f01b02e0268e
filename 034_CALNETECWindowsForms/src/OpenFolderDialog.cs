/*
 * Lets a Windows Forms caller pick a folder through a CommonOpenFileDialog set up as a folder
 * picker, with Title and SelectedPath exposed as designer-visible properties. ShowDialog creates
 * the inner dialog on first use and opens it at SelectedPath. On an Ok result it stores the chosen
 * folder back into SelectedPath, and any other result maps to Cancel. The inner dialog is kept
 * between calls and released in Dispose.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
    public class OpenFolderDialog : System.ComponentModel.Component
    {
        /// <summary>
        /// Every instance of this component uses the same cookie identifier, which is handed to
        /// each inner dialog through CookieIdentifier.
        /// </summary>
        private static Guid _cookieGuid = new Guid("{4118ECEE-C572-4639-930C-3CAE2677C65B}");

        /// <summary>
        /// Created by the first ShowDialog call and reused after that; Dispose sets it back to
        /// null.
        /// </summary>
        CommonOpenFileDialog _dialog;

        private System.ComponentModel.IContainer components = null;


        public OpenFolderDialog()
        {
            InitializeComponent();
        }

        public OpenFolderDialog(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The inner dialog is disposed whether disposing is true or false.
            if (this._dialog != null)
                this._dialog.Dispose(true);
            _dialog = null;
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion


        #region Properties

        private String _title = "";
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public String Title
        {
            get { return _title; }
            set { _title = value; }
        }


        private String _directory = "";
        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public String SelectedPath
        {
            get { return _directory; }
            set { _directory = value; }
        }
        #endregion


        #region Methoden

        /// <summary>
        /// Verzeichnis selektieren
        /// </summary>
        public DialogResult ShowDialog(IWin32Window yParent)
        {
            // Title is copied only when the dialog is created, so changes to Title after the first
            // ShowDialog do not reach it.
            if (_dialog == null)
            {
                _dialog = new CommonOpenFileDialog();
                _dialog.CookieIdentifier = _cookieGuid;
                _dialog.IsFolderPicker = true;
                _dialog.Title = _title;
            }

            // Set on every call, so after a successful pick the next dialog starts in the folder
            // chosen last time.
            _dialog.InitialDirectory = _directory;

            CommonFileDialogResult result;
            // A null parent shows the dialog without an owner window.
            if (yParent != null)
            {
                result = _dialog.ShowDialog(yParent.Handle);
            }
            else
            {
                result = _dialog.ShowDialog();
            }

            if (result == CommonFileDialogResult.Ok)
            {
                _directory = _dialog.FileName;
                return DialogResult.OK;
            }
            else
            {
                return DialogResult.Cancel;
            }
        }


        #endregion
    }
}
