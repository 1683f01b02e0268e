using System.Windows.Forms;
using CALNETEC.Windows.Forms.Notifications;

namespace CALNETEC.Windows.Forms.Notifications {
    /// <summary>
    /// Implemented by the host form so notifications can show or hide an icon on it.
    /// </summary>
    public interface IE2KNotificationHostForm {

        void ShowNotificationIcon( PELMETRAHostNotificationEventArgs yArgs );

        void HideNotificationIcon();

    } // IE2KNotificationHostForm

    /// <summary>
    /// interface that all notification viewers must implement
    /// </summary>
    public interface IE2KNotificationViewer {

        void DoShow( string yReason );

        void DoHide();

        void CleanUpAndClose();

    } // IE2KNotificationViewer
}
