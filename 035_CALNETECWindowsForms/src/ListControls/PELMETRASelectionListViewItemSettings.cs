namespace CALNETEC.Windows.Forms.ListControls
{
    using CALNETEC.Common;
    using System;

    /// <summary>
    /// Settings, die einzelne Items für das LCB benötigen
    /// </summary>
    [Serializable]
    public class PELMETRASelectionListViewItemSettings
    {
        /// <summary>
        /// Wird die erste Spalte mit der ImageKeyPath gerendert?
        /// </summary>
        private bool _useIconColumn;

        /// <summary>
        /// Wird eine zusätzliche Spalte für die Description berücksichtigt?
        /// </summary>
        private bool _useDescriptionColumn;

        /// <summary>
        /// Die Settings schreiben wir aus dem LCB und legen sie hier gebündelt als Object ab
        /// </summary>
        /// <param name="yLCB"></param>
        public PELMETRASelectionListViewItemSettings(PELMETRASelectionListControl yLCB)
            : this(yLCB.UseIconColumn, yLCB.UseDescriptionColumn, yLCB.DefaultImageKeyName)
        {

        }

        /// <summary>
        /// A snapshot taken when the list is built; later changes on the control do not reach items
        /// created earlier.
        /// </summary>
        private string _defaultImageKeyName = "";

        /// <summary>
        /// An immutable copy of the control flags, so every row of one refresh renders with the
        /// same layout.
        /// </summary>
        public PELMETRASelectionListViewItemSettings(bool yUseIconColumn, bool yUseDescriptionColumn, string yDefaultImageKeyName)
        {
            _useIconColumn = yUseIconColumn;
            _useDescriptionColumn = yUseDescriptionColumn;
            _defaultImageKeyName = yDefaultImageKeyName;
        }

        /// <summary>
        /// Wird die erste Spalte mit der ImageKeyPath gerendert?
        /// </summary>
        public bool UseIconColumn
        {
            get { return _useIconColumn; }
        }

        /// <summary>
        /// Wird eine zusätzliche Spalte für die Description berücksichtigt?
        /// </summary>
        public bool UseDescriptionColumn
        {
            get { return _useDescriptionColumn; }
        }

        public string DefaultImageKeyName
        {
            get { return _defaultImageKeyName; }
        }
    }
}
