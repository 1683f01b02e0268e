using System;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    /// <summary>
    /// What a PELMETRADesktopGUIEventArgs asks its receivers to do.
    /// </summary>
    [Serializable]
    public enum PELMETRADesktopGUIEventType
    {
        /// <summary>
        /// The stored desktop nodes were saved anew; views re-read them.
        /// </summary>
        NodeSettingsDirty,
        /// <summary>
        /// Put ObjectsToSendToDesktop into the folder SendToDesktopFolderID.
        /// </summary>
        AddObjectsToFolder,
    }
}
