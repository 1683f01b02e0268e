using System;

namespace CALNETEC.Windows.Forms.FileSystem
{
    /// <summary>
    /// Ereignisdaten für die Auswahl eines Ordners.
    /// </summary>
    [Serializable]
    public class SelectFolderEventArgs : EventArgs
    {
        /// <summary>
        /// Defaults: empty path, not handled, not confirmed. A handler must set both Handled and
        /// SelectionOK for its path to be used.
        /// </summary>
        public SelectFolderEventArgs()
        {
        }

        /// <summary>
        /// Der ausgewählte Pfad.
        /// </summary>
        public string SelectedPath
        {
            get { return _selectedPath; }
            set { _selectedPath = value; }
        }
        private string _selectedPath = "";

        /// <summary>
        /// Gibt an, ob die Auswahl bereits behandelt wurde.
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }
        private bool _handled = false;

        /// <summary>
        /// Gibt an, ob die Auswahl bestätigt wurde.
        /// </summary>
        public bool SelectionOK
        {
            get { return _selectionOK; }
            set { _selectionOK = value; }
        }
        private bool _selectionOK = false;
    }
}
