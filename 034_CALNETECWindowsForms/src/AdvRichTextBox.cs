/*
 * Extends the rich text box with nested update suspension, paste interception and a paragraph
 * alignment property that can talk to the native control directly. BeginUpdate and EndUpdate share
 * a nesting counter and the saved event mask, so only the outermost pair turns redraw and change
 * notifications off and back on. WndProc raises the cancellable BeforePaste event and then
 * AfterPaste around one intercepted message. When ACTIVATE_ADVANCEDTYPOGRAPHY is set, handle
 * creation switches on advanced typography and SelectionAlignment reads and writes the paragraph
 * format through SendMessage; otherwise it maps to the base HorizontalAlignment.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// RichTextBox mit Begin/EndUpdate für zusätzliche Performance
    /// </summary>
    public class AdvRichTextBox : System.Windows.Forms.RichTextBox
    {
        #region Vars
        /// <summary>
        /// Gibt an, ob Handle existiert oder nicht. Wichtig für Set's der einzelnen Eigenschaften.
        /// </summary>
        bool _handleThere = false;
        /// <summary>
        /// BeginUpdate wird +1 wenn aufgerufen, EndUpdate umgekehrt.
        /// Wichtig damit nicht BeginUpdate zwei mal aufgerufen wird.
        /// </summary>
        protected int _updating = 0;

        /// <summary>
        /// Event mask returned by the outermost BeginUpdate when it installed a mask of 0;
        /// EndUpdate sends it back so notifications resume as they were.
        /// </summary>
        private int oldEventMask;

        //Events
        private object _eventKeyBeforePaste = new object();
        /// <summary>
        /// Both keys are distinct object instances used only as lookup keys in the inherited Events
        /// list.
        /// </summary>
        private object _eventKeyAfterPaste = new object();
        #endregion

        #region Win32 API Consts
        /// <summary>
        /// Message and flag values passed to SendMessage below; SCF_SELECTION as wParam makes the
        /// paragraph format messages act on the current selection.
        /// </summary>
        private const int EM_SETEVENTMASK = 1093;
        public const int EM_GETPARAFORMAT = 1085;
        public const int EM_SETPARAFORMAT = 1095;
        private const int EM_SETTYPOGRAPHYOPTIONS = 1226;
        private const int WM_SETREDRAW = 0xB;
        private const int TO_ADVANCEDTYPOGRAPHY = 1;
        private const int PFM_ALIGNMENT = 8;
        public const int SCF_SELECTION = 1;
        #endregion

        #region Win32 Parameters
        /// <summary>
        /// Integer overload for the event mask, redraw and typography messages; for EM_SETEVENTMASK
        /// its return value is the previous mask, which BeginUpdate keeps.
        /// </summary>
        [DllImport("user32", CharSet=CharSet.Auto)]
        private static extern int SendMessage(
            HandleRef hWnd, 
            int msg, 
            int wParam, 
            int lParam);
        /// <summary>
        /// Sequential layout with 4-byte packing mirrors the native paragraph format structure,
        /// including the extended fields after rgxTabs; cbSize must be set to Marshal.SizeOf before
        /// each call so the control knows how much of it to read or fill.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4, CharSet=CharSet.Auto)]
        public struct PARAFORMAT 
        {
             public int cbSize ; 
             public uint dwMask ; 
             public short wNumbering ; 
             public short wReserved ; 
             public int dxStartIndent ; 
             public int dxRightIndent ; 
             public int dxOffset ; 
             public short wAlignment ; 
             public short cTabCount ; 
             [MarshalAs(UnmanagedType.ByValArray, SizeConst=32)]
             public int[] rgxTabs ; 
             public int dySpaceBefore ; 
             public int dySpaceAfter ; 
             public int dyLineSpacing ; 
             public short sStyle ; 
             public byte bLineSpacingRule ; 
             public byte bOutlineLevel ; 
             public short wShadingWeight ; 
             public short wShadingStyle ; 
             public short wNumberingStart ; 
             public short wNumberingStyle ; 
             public short wNumberingTab ; 
             public short wBorderSpace ; 
             public short wBorderWidth ; 
             public short wBorders ; 
        }
        /// <summary>
        /// Passed by ref so the control can fill the structure on EM_GETPARAFORMAT and read it on
        /// EM_SETPARAFORMAT.
        /// </summary>
        [DllImport("user32", CharSet=CharSet.Auto)]
        public static extern int SendMessage(
            HandleRef hWnd, 
            int msg, 
            int wParam, 
            ref PARAFORMAT lp);
        #endregion
        /// <summary>
        /// Static switches shared by every instance: the first decides whether the update pair
        /// sends any messages, the second picks the native or base path for alignment and
        /// typography.
        /// </summary>
        public static bool HANDLE_BEGIN_END_UPDATE = true;
        public static bool ACTIVATE_ADVANCEDTYPOGRAPHY = true;

        #region RichTextBox Overrides
        protected override void OnReadOnlyChanged(EventArgs e)
        {
            base.OnReadOnlyChanged(e);
        }
        #endregion

        #region Public Area

        #region BeginEndUpdate
        /// <summary>
        /// Only the outermost call does work: when the counter goes from 0 to 1, the current event
        /// mask is saved while 0 is installed, and redraw is switched off. Nested calls only count.
        /// Reading Handle here creates the window if it does not exist yet.
        /// </summary>
        public void BeginUpdate()
        {
            _updating++;
            if (_updating > 1)
                return;

            if (AdvRichTextBox.HANDLE_BEGIN_END_UPDATE)
            {
                oldEventMask = SendMessage(new HandleRef(this, Handle), EM_SETEVENTMASK, 0, 0);
                SendMessage(new HandleRef(this, Handle), WM_SETREDRAW, 0, 0);
            }
        }

        /// <summary>
        /// Mirror of BeginUpdate: work happens only when the counter drops to zero or below.
        /// Example: Begin, Begin, End, End sends messages only on the first Begin and the last End.
        /// Redraw is restored before the saved mask, and Invalidate repaints what changed while
        /// drawing was off.
        /// </summary>
        public void EndUpdate()
        {
            _updating--;
            if (_updating > 0)
                return;

            if (AdvRichTextBox.HANDLE_BEGIN_END_UPDATE)
            {
                SendMessage(new HandleRef(this, Handle), WM_SETREDRAW, 1, 0);
                SendMessage(new HandleRef(this, Handle), EM_SETEVENTMASK, 0, oldEventMask);
                this.Invalidate();
            }
        }
        #endregion

        #region WndProc
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Only message 770 is intercepted; every other message goes straight to the base
            // handler.
            if (m.Msg != 770)
            {
                base.WndProc(ref m);
            }
            else
            {
                // Cancel starts false; a BeforePaste handler that sets it true keeps the base
                // handler from running, so the message is dropped and AfterPaste is not raised.
                System.ComponentModel.CancelEventArgs eV = new System.ComponentModel.CancelEventArgs(false);
                OnBeforePaste(eV);

                if (!eV.Cancel)
                {
                    base.WndProc(ref m);

                    OnAfterPaste(new EventArgs());
                }
            }
        }
        #endregion

        #endregion

        #region Events
        /// <summary>
        /// Handlers are stored in the inherited Events list under the private keys, so no delegate
        /// field is kept per event.
        /// </summary>
        public event System.ComponentModel.CancelEventHandler BeforePaste
        {
            add
            {
                Events.AddHandler(_eventKeyBeforePaste, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyBeforePaste, value);
            }
        }
        public event EventHandler AfterPaste
        {
            add
            {
                Events.AddHandler(_eventKeyAfterPaste, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyAfterPaste, value);
            }
        }
        #endregion

        #region Events Invokations
        /// <summary>
        /// Looks up the combined delegate for the key and invokes it if any handler is registered;
        /// derived classes can override to act around the handlers.
        /// </summary>
        protected virtual void OnBeforePaste(System.ComponentModel.CancelEventArgs e)
        {
            System.ComponentModel.CancelEventHandler eh = Events[_eventKeyBeforePaste] as System.ComponentModel.CancelEventHandler;
            if (eh != null)
            {
                eh(this,e);
            }
        }
        protected virtual void OnAfterPaste(EventArgs e)
        {
            EventHandler eh = Events[_eventKeyAfterPaste] as EventHandler;
            if (eh != null)
            {
                eh(this,e);
            }
        }
        #endregion

        #region New Properties
        
        /// <summary>
        /// Hallo, da das HorizontalAlignment Property für neue Programme nicht mehr funktioniert, befinden sich hier die Ersatzproperty
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public new RichTextAlignment SelectionAlignment
        {
            // With advanced typography, asks the control for the selection's paragraph format. If
            // dwMask comes back without PFM_ALIGNMENT, the selection has no single alignment and
            // Left is returned; otherwise wAlignment is cast directly, so RichTextAlignment values
            // must match the native alignment codes.
            get 
            {
                if (AdvRichTextBox.ACTIVATE_ADVANCEDTYPOGRAPHY)
                {
                    PARAFORMAT oPF;
                    oPF = new PARAFORMAT();
                
                    //Struct Size
                    oPF.cbSize = Marshal.SizeOf(oPF);

                    SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref oPF);

                    if ((oPF.dwMask & PFM_ALIGNMENT) == 0)
                    {
                        return RichTextAlignment.Left;
                    }
                    else
                    {
                        return (RichTextAlignment)oPF.wAlignment;
                    }
                }
                else
                {
                    // The base property can only report left, right or center; anything else
                    // becomes Left.
                    switch (base.SelectionAlignment)
                    {
                        case System.Windows.Forms.HorizontalAlignment.Right: return RichTextAlignment.Right;
                        case System.Windows.Forms.HorizontalAlignment.Center: return RichTextAlignment.Center;
                        default: return RichTextAlignment.Left;
                    }
                } // if (ACTIVATE_ADVANCEDTYPOGRAPHY)

            }
            // Applied only while a handle exists; a value set before the handle is created is
            // neither stored nor applied. The native path sends just the alignment, marked by
            // dwMask = PFM_ALIGNMENT, for the current selection.
            set 
            {
                if (_handleThere)
                {
                    if (AdvRichTextBox.ACTIVATE_ADVANCEDTYPOGRAPHY)
                    {
                        PARAFORMAT oPF;
                        oPF = new PARAFORMAT();
                
                        //Struct Size
                        oPF.cbSize = Marshal.SizeOf(oPF);

                        //Mask
                        oPF.dwMask = PFM_ALIGNMENT;

                        //Werte
                        oPF.wAlignment = (short)value;

                        SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref oPF);
                    }
                    else
                    {
                        // Values the base HorizontalAlignment cannot express fall back to Left.
                        switch (value)
                        {
                            case RichTextAlignment.Right: base.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Right; break;
                            case RichTextAlignment.Center: base.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Center; break;
                            default: base.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Left; break;
                        }
                    }
                }
            }
        }
        #endregion

        #region OnHandle Events
        /// <summary>
        /// Runs on every handle creation, including recreation, so the typography option is
        /// reapplied to each new window; _handleThere is set only afterwards, so alignment writes
        /// begin once the control is configured.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            if (AdvRichTextBox.ACTIVATE_ADVANCEDTYPOGRAPHY)
            {
                SendMessage(new HandleRef(this, Handle), EM_SETTYPOGRAPHYOPTIONS, TO_ADVANCEDTYPOGRAPHY, TO_ADVANCEDTYPOGRAPHY);
            }
            _handleThere = true;
        }
        /// <summary>
        /// Clearing the flag makes SelectionAlignment writes be skipped until a new handle exists.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            _handleThere = false;
        }
        #endregion
    }
}
