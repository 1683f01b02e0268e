using System;
using System.Collections.Generic;
using CALNETEC.Windows.Forms.GUIEvents;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    /// <summary>
    /// Implementiert die Basisklasse für EventArgs des Desktops
    /// </summary>
    [Serializable()]
    public class PELMETRADesktopGUIEventArgsBase : E2KGUIEventArgs
    {
        /// <summary>
        /// Optional
        /// </summary>
        /// <param name="ySender"></param>
        /// <param name="yReciever"></param>
        public PELMETRADesktopGUIEventArgsBase(string ySender, string yReciever)
            : this(ySender, yReciever, null)
        {

        }

        /// <summary>
        /// Optional
        /// </summary>
        /// <param name="ySender"></param>
        /// <param name="yReciever"></param>
        /// <param name="yTag"></param>
        public PELMETRADesktopGUIEventArgsBase(string ySender, string yReciever, object yTag)
            : this(ySender, yReciever, Guid.Empty, yTag)
        {

        }

        /// <summary>
        /// Optional
        /// </summary>
        /// <param name="ySender"></param>
        /// <param name="yReciever"></param>
        /// <param name="yChannelID"></param>
        public PELMETRADesktopGUIEventArgsBase(string ySender, string yReciever, Guid yChannelID)
            : this(ySender, yReciever, yChannelID, null)
        {

        }

        /// <summary>
        /// Eigentlicher Konstruktor
        /// </summary>
        /// <param name="ySender"></param>
        /// <param name="yReciever"></param>
        /// <param name="yChannelID"></param>
        /// <param name="yTag"></param>
        public PELMETRADesktopGUIEventArgsBase(string ySender, string yReciever, Guid yChannelID, object yTag)
            : base(ySender, yReciever, yChannelID, yTag)
        {

        }
    }

    /// <summary>
    /// Specific event arguments for all desktop controls
    /// </summary>
    [Serializable()]
    public class PELMETRADesktopGUIEventArgs : PELMETRADesktopGUIEventArgsBase
    {
        private PELMETRADesktopGUIEventType _eventType;

        /// <summary>
        /// Builds a desktop event addressed to "DESKTOP" that adds the given objects to the folder
        /// with this ID.
        /// </summary>
        public static PELMETRADesktopGUIEventArgs CreateEventArgsAddToDesktop(string ySender, Guid ySendToDesktopFolderID, params object[] yObjects)
        {
            PELMETRADesktopGUIEventArgs e = new PELMETRADesktopGUIEventArgs(ySender, "DESKTOP", PELMETRADesktopGUIEventType.AddObjectsToFolder);
            e.SendToDesktopFolderID = ySendToDesktopFolderID;
            e.ObjectsToSendToDesktop.AddRange(yObjects);
            return e;
        }

        public PELMETRADesktopGUIEventArgs(string ySender, string yReciever, PELMETRADesktopGUIEventType yEventType)
            : base(ySender, yReciever)
        {
            _eventType = yEventType;
        }

        public PELMETRADesktopGUIEventType EventType
        {
            get { return _eventType; }
        }

        private List<object> _objectsToSendToDesktop = new List<object>();
        /// <summary>
        /// Desktopgraphische Objekte, die als Parameter an die Manager weitergereicht werden
        /// </summary>
        public List<object> ObjectsToSendToDesktop
        {
            get
            {
                return _objectsToSendToDesktop;
            }
        }


        /// <summary>
        /// Guid.Empty when no target folder is set.
        /// </summary>
        private Guid _sendToDesktopFolderID = Guid.Empty;
        public Guid SendToDesktopFolderID
        {
            get { return _sendToDesktopFolderID; }
            set { _sendToDesktopFolderID = value; }
        }
    }
}
