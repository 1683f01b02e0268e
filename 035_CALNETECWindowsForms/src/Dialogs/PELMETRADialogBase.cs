using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Errors;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Dialogs
{
    /// <summary>
    /// Base of the PELMETRA dialogs: keeps its position like every managed form, has an error
    /// provider and an event notification controller for its controls, and marshals clear,
    /// read, write and save of its data to the UI thread. Clear and read run with the UI events
    /// suppressed, so filling the controls does not count as a change.
    /// </summary>
    public class PELMETRADialogBase : PELMETRAFormWithManagedState
    {
        protected PELMETRAErrorProvider errorProvider;
        protected PELMETRAEventNotificationController cmEventNotifier;

        /// <summary>
        /// Text put in front of every dialog caption ("header - caption").
        /// </summary>
        public static string DialogHeader = "CALNETEC.net";

        /// <summary>
        /// Image key of the icon for the dialog icon type; None gives "".
        /// </summary>
        public static string PELMETRAGetDialogIconKeyPath(PELMETRADialogIcon yIcon)
        {
            switch (yIcon)
            {
                case PELMETRADialogIcon.Info:
                    return PELMETRAImageNames.DIALOG.Info;
                case PELMETRADialogIcon.Question:
                    return PELMETRAImageNames.DIALOG.Question;
                case PELMETRADialogIcon.Warning:
                    return PELMETRAImageNames.DIALOG.Warning;
                case PELMETRADialogIcon.Error:
                    return PELMETRAImageNames.DIALOG.Error;
                default:
                    return "";
            }
        }

        public static Image PELMETRAGetDialogIconImage(PELMETRADialogIcon yIcon)
        {
            string keyPath = PELMETRAGetDialogIconKeyPath(yIcon);
            return keyPath == "" ? null : ImageListStatifier.GetEnsuredImage(keyPath);
        }

        public PELMETRADialogBase()
            : base()
        {
            errorProvider = new PELMETRAErrorProvider(PELMETRAComponents);
            errorProvider.ContainerControl = this;
            cmEventNotifier = new PELMETRAEventNotificationController(PELMETRAComponents);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            // The static event keeps a reference to the dialog until Dispose removes the handler.
            if (CALNETECRunMode.Active)
            {
                E2KGUIManager.Events.GUIEventOccurred += new E2KGUIEventHandler(Events_GUIEventOccurred);
            }
        }

        protected override void Dispose(bool disposing)
        {
            E2KGUIManager.Events.GUIEventOccurred -= new E2KGUIEventHandler(Events_GUIEventOccurred);
            base.Dispose(disposing);
        }

        #region GUI events

        private delegate void InternRaiseOnE2KGUIEventOccurredHandler(E2KGUIEventArgs e);

        /// <summary>
        /// Application-wide GUI events reach OnE2KGUIEventOccurred on the UI thread; they are
        /// dropped while the GUI closes, and a failing handler is only logged.
        /// </summary>
        private void Events_GUIEventOccurred(E2KGUIEventArgs e)
        {
            if (E2KGUIManager.GUIIsClosing || IsDisposed)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new InternRaiseOnE2KGUIEventOccurredHandler(Events_GUIEventOccurred), new object[] { e });
                return;
            }
            try
            {
                OnE2KGUIEventOccurred(e);
            }
            catch (Exception xe)
            {
                DebugLogE.WriteLine("PELMETRADialogBase.OnE2KGUIEventOccurred\r\n{0}", new ExceptionInfo(xe));
            }
        }

        protected virtual void OnE2KGUIEventOccurred(E2KGUIEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Shows the dialog modally, centred on the owner (or on the screen without one).
        /// </summary>
        public DialogResult ShowDialogCenterParent(IWin32Window yParent)
        {
            StartPosition = yParent == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
            return yParent == null ? ShowDialog() : ShowDialog(yParent);
        }

        #region Data

        protected virtual void OnPELMETRAClearData()
        {
        }

        protected virtual void OnPELMETRAReadData()
        {
        }

        protected virtual void OnPELMETRAWriteData()
        {
        }

        protected virtual void OnPELMETRASaveData()
        {
        }

        public void PELMETRAClearData()
        {
            if (IsDisposed || Disposing) return;
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRAClearData));
                return;
            }
            using (_uiEvents.PushPopSection())
            {
                OnPELMETRAClearData();
            }
        }

        public void PELMETRAReadData()
        {
            if (IsDisposed || Disposing) return;
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRAReadData));
                return;
            }
            using (_uiEvents.PushPopSection())
            {
                OnPELMETRAReadData();
            }
        }

        public void PELMETRAWriteData()
        {
            if (IsDisposed || Disposing) return;
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRAWriteData));
                return;
            }
            OnPELMETRAWriteData();
        }

        public void PELMETRASaveData()
        {
            if (IsDisposed || Disposing) return;
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRASaveData));
                return;
            }
            OnPELMETRASaveData();
        }

        #endregion
    }
}
