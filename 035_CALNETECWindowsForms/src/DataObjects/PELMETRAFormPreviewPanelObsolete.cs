/*
 * Builds dashboard tiles that each show a snapshot of an open form (caption, small icon and a
 * bitmap of the form) and let the user select the form, open it or close it. The nested
 * FormPreviewInfo captures the snapshot on the form's own thread and raises FormInfoCollected when
 * it is ready, replaying that event to handlers that subscribe later. The panel either applies the
 * snapshot directly when it is already on the form's thread, or subscribes and applies it when the
 * event arrives, switching back to its own thread if needed. The panel's picture box shows the
 * bitmap owned by FormPreviewInfo, so both are released together on disposal.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Panels.Dashboard;
using CALNETEC.Common.Helpers;
namespace CALNETEC.Windows.Forms.DataObjects
{
    [Obsolete("V2.48 26.03.2022/MUS Revision E2KGUILayout")]
    public class PELMETRAFormPreviewPanelObsolete : PELMETRADashboardPanel
    {
        #region  PreviewInfo

        /// <summary>
        /// Captures a form's caption, a 16x16 icon image and a full-size bitmap of the form, and
        /// signals completion through FormInfoCollected.
        /// </summary>
        public class FormPreviewInfo : IDisposable
        {
            private readonly Object _eventKeyFormInfoCollected = new Object();
            /// <summary>
            /// Guards _infoCollected together with the handler list, so a handler added while
            /// collection finishes is either called by the raise or by the add, never missed.
            /// </summary>
            private readonly Object _syncCollected = new Object();
            private bool _infoCollected;
            private System.ComponentModel.EventHandlerList _events = new System.ComponentModel.EventHandlerList();

            public event EventHandler FormInfoCollected
            {
                add
                {
                    bool collected;
                    lock (_syncCollected)
                    {
                        Events.AddHandler(_eventKeyFormInfoCollected, value);
                        collected = _infoCollected;
                    }
                    // A handler added after the snapshot is ready is called right away, outside
                    // the lock, so subscribers never wait for an event that has already fired.
                    if (collected) value?.Invoke(this, EventArgs.Empty);
                }
                remove { lock (_syncCollected) { Events.RemoveHandler(_eventKeyFormInfoCollected, value); } }
            }

            protected bool IsHookedFormInfoCollected()
            {
                return Events[_eventKeyFormInfoCollected] != null;
            }


            private void RaiseFormInfoCollected(object ySender, EventArgs yArgs)
            {
                EventHandler handler;
                lock (_syncCollected)
                {
                    // The flag is set under the same lock that reads the handler list; the
                    // handlers themselves run outside the lock, so a handler may subscribe or
                    // unsubscribe without deadlocking.
                    _infoCollected = true;
                    handler = Events[_eventKeyFormInfoCollected] as EventHandler;
                }
                if (handler != null)
                {
                    handler(ySender, yArgs);
                }
            }

            private System.ComponentModel.EventHandlerList Events => _events;

            #region "Felder und Eigenschaften"

            string _caption = "";
            Image _iconAsImage;
            Bitmap _previewBitmap;

            #endregion

            #region "Konstruktor"

            public FormPreviewInfo(Form yForm, bool yHide)
            {
                RefreshFormInfo(yForm, yHide);
            }

            #endregion

            #region "Methoden"

            public void RefreshFormInfo(Form yForm)
            {
                RefreshFormInfo(yForm, false);
            }

            /// <summary>
            /// When called from a thread other than the form's, the collection is queued onto the
            /// form's thread and this returns at once with the fields still empty; callers must
            /// then wait for FormInfoCollected.
            /// </summary>
            private void RefreshFormInfo(Form yForm, bool yHide)
            {
                //Wenn das die Form die Info liefen soll ungleich der ist die hidden ist
                //dann mus der Vorgang in 2 Schritten aufgeteilt werden
                if (yForm.InvokeRequired)
                {
                    yForm.BeginInvoke(new CollectFormInfosDelegate(CollectFormInfos), yForm, yHide);
                    return;
                }

                CollectFormInfos(yForm, yHide);
            }

            public void CollectFormInfos(Form yForm, bool yHide)
            {
                if (yForm != null)
                {
                    try
                    {
                        // A minimized or maximized form is restored to normal first, so the bitmap
                        // is drawn at the size read right after.
                        if (yForm.WindowState == FormWindowState.Minimized || yForm.WindowState == FormWindowState.Maximized)
                        {
                            yForm.WindowState = FormWindowState.Normal;
                        }
                        _caption = yForm.Text;
                        _iconAsImage = CreateImageFromIcon(yForm.Icon);
                        _previewBitmap = new Bitmap(yForm.Width, yForm.Height);
                        // Renders the form into a bitmap of its current width and height.
                        yForm.DrawToBitmap(_previewBitmap, new Rectangle(0, 0, yForm.Width, yForm.Height));
                        if (yHide)
                        {
                            //Form hide
                            yForm.Hide();
                        }

                        // Raised only after a successful capture; if anything above throws, the
                        // exception is logged and FormInfoCollected is not raised.
                        RaiseFormInfoCollected(this, EventArgs.Empty);
                    }
                    catch (Exception exc)
                    {
                        DebugLogE.WriteLine(new ExceptionInfo(exc));
                    }
                }
            }
            public string Caption => _caption;

            public Image IconAsImage => _iconAsImage;

            public Bitmap PreviewBitmap => _previewBitmap;

            #endregion

            /// <summary>
            /// Returns a 16x16 image built from the icon's native handle, or null if any step
            /// throws, in which case the exception is logged.
            /// </summary>
            private Image CreateImageFromIcon(Icon yIcon)
            {
                try
                {
                    var icon16 = new Icon(yIcon, new Size(16, 16));
                    Image image = Bitmap.FromHicon(icon16.Handle);
                    // Only the temporary 16x16 icon is disposed; the image created from its handle
                    // is returned to the caller.
                    icon16.Dispose();
                    return image;
                }
                catch (Exception e2)
                {
                    DebugLogE.WriteLine(new ExceptionInfo(e2));
                }

                return null;
            }

            /// <summary>
            /// Disposes the preview bitmap and the handler list and clears both references; the
            /// icon image and caption are left as they are.
            /// </summary>
            public void Dispose()
            {
                if (_previewBitmap != null)
                {
                    _previewBitmap.Dispose();
                }
                _previewBitmap = null;
                if (_events != null)
                {
                    _events.Dispose();
                }
                _events = null;
            }


            public delegate void CollectFormInfosDelegate(Form yForm, bool yHide);
        }

        #endregion

        #region "Felder und Eigenschaften"

        Form _form;

        FormPreviewInfo _formInfo;

        PictureBox _picPreview;

        PELMETRADashboardLayoutPanel _parentPanel;

        public Form Form
        {
            get
            {
                return _form;
            }
        }

        #endregion

        #region "Konstruktor"

        public PELMETRAFormPreviewPanelObsolete(PELMETRAFormPreviewLayoutPanelObsolete yParent, Form yForm, Size ySize)
            : base(Guid.NewGuid(),"", null, ySize)
        {
            _parentPanel = yParent;
            _form = yForm;
            CanClose = true;

            _picPreview = new PictureBox();
            _picPreview.SizeMode = PictureBoxSizeMode.Zoom;
            _picPreview.Dock = DockStyle.Fill;

            // The form is hidden after capture only when the parent layout removes the panel as
            // its way of handling an opened form.
            bool hide = yParent.HandleOpenFormTyp == DashboardHandleOpenFormType.RemovePanel;

            //Wenn Form1 die Info für form2 beschaffen soll, dann muss der Vorgang in 2 Schritten aufgeteilt werden (InvokeRequired-Abfrage)
            if (yForm.InvokeRequired)
            {
                _formInfo = new FormPreviewInfo(yForm, hide);
                // Subscribing after construction is still safe because FormInfoCollected replays
                // to late subscribers once the snapshot exists.
                _formInfo.FormInfoCollected += _formInfo_FormInfoCollected;
            }
            else
            {
                _formInfo = new FormPreviewInfo(yForm, hide);
                // On the form's own thread the snapshot was collected synchronously in the
                // constructor, so it can be applied at once.
                ApplyFormInfos();
            }

            ContainedControls.Add(_picPreview);

            _picPreview.Click += _picPreview_Click;
            _picPreview.DoubleClick += _picPreview_DoubleClick;
        }

        #endregion

        #region "Methoden"

        public void RefreshFormInfo()
        {
            //Wenn Form1 die Info für form2 beschaffen soll, dann muss der Vorgang in 2 Schritten aufgeteilt werden (InvokeRequired-Abfrage)
            if (_form.InvokeRequired)
            {
                _formInfo = new FormPreviewInfo(_form, false);
                _formInfo.FormInfoCollected += _formInfo_FormInfoCollected;
            }
            else
            {
                _formInfo = new FormPreviewInfo(_form, false);
                ApplyFormInfos();
            }
        }

        void _formInfo_FormInfoCollected(object sender, EventArgs e)
        {
            // The event may be raised on the form's thread, so applying is moved to the panel's
            // thread before touching its controls.
            if (this.InvokeRequired) this.BeginInvoke((MethodInvoker)ApplyFormInfos);
            else ApplyFormInfos();
        }

        /// <summary>
        /// Copies the snapshot into the panel's caption, icon, picture and tooltip, then
        /// unsubscribes so each snapshot is applied only once.
        /// </summary>
        private void ApplyFormInfos()
        {
            if (_formInfo != null)
            {
                Caption = _formInfo.Caption;
                SetImage(_formInfo.IconAsImage);
                // The picture box shows the bitmap owned by _formInfo rather than a copy, so
                // disposing _formInfo also disposes the displayed image.
                _picPreview.Image = _formInfo.PreviewBitmap;
                toolTip.SetToolTip(_picPreview, Caption);

                _formInfo.FormInfoCollected -= _formInfo_FormInfoCollected;
            }
        }

        void _picPreview_Click(object sender, EventArgs e)
        {
            // Passes the current modifier keys so the parent can treat Ctrl or Shift clicks as
            // multi-selection.
            ParentPanel.PELMETRAShowPanelSelected(this, Control.ModifierKeys);
        }

        void _picPreview_DoubleClick(object sender, EventArgs e)
        {
            ParentPanel.PELMETRAOpenPanelContent(this);
        }

        protected override void OnPELMETRACloseClick(out bool yCancel)
        {
            Form yForm = Form;

            // Close is marshalled to the form's thread when needed.
            if (yForm.InvokeRequired) { yForm.BeginInvoke((MethodInvoker)yForm.Close); }
            else { yForm.Close(); }

            // Reported as cancelled so the base class does not close the panel itself; only the
            // form close is requested here.
            yCancel = true;
        }

        protected override void OnPELMETRAShowSelectionState()
        {
            base.OnPELMETRAShowSelectionState();
        }

        #endregion

        #region "Dispose"

        protected override void Dispose(bool disposing)
        {
            // The base is disposed first; afterwards the picture box is unhooked and disposed, the
            // snapshot with its bitmap is released, and the form reference is dropped without
            // closing the form.
            base.Dispose(disposing);
            if (_picPreview != null)
            {
                _picPreview.Click -= _picPreview_Click;
                _picPreview.DoubleClick -= _picPreview_DoubleClick;
                _picPreview.Dispose();
            }
            _picPreview = null;
            if (_formInfo != null) _formInfo.Dispose();
            _formInfo = null;
            _form = null;
        }

        #endregion
    }
}
